// The prefabs the play scene instantiates or loads, registered in Resources by path, one method per
// family: characters (character/<id>), enemies (enemy/<id>), field things (thing/<id>), items
// (item/field and the models shown on the player, equip/<id>), HUDs (hud/...), projectiles and the
// bomb (projectile/<kind>, bomb), terrain blocks (block/<name>), tombstones and the statue.
using UnityEngine;
using UnityEngine.UI;
using Zentabex;

public static partial class Scenes
{
    public static void RegisterPrefabs()
    {
        Prefabs.Register();
    }
}

/// <summary>Makes and registers the play scene's prefabs, one method per family.</summary>
static class Prefabs
{
    /// <summary>
    /// Each id becomes the prefab enemy/&lt;id&gt; and is also stored in that prefab's
    /// Enemy.enemyId.
    /// </summary>
    static readonly string[] enemyIds = { "mushroom", "slime", "goblin", "skeleton_archer", "knight", "dragon" };
    /// <summary>
    /// Each id becomes the model equip/&lt;id&gt;; default_helmet has to be in this list because
    /// the character prefabs load it.
    /// </summary>
    static readonly string[] equipIds = { "dagger", "warhammer", "broadsword", "waraxe", "longsword", "spear", "bow", "crossbow", "shotgun",
        "staff_short", "staff_long", "staff_battle", "staff_war", "wand_burnt", "wand_bone", "wand_tomb", "wand_ghost",
        "axe", "pickaxe", "leather_armor", "wooden_shield", "iron_helmet", "default_helmet" };
    static readonly string[] blockNames = { "grass_ground", "grass_flower", "grass_wall", "cave_ground", "cave_gravel", "cave_wall" };

    /// <summary>HUDs and projectiles first: the characters and things refer to them.</summary>
    public static void Register()
    {
        RegisterHudPrefabs();
        RegisterProjectilePrefabs();
        RegisterItemPrefabs();
        RegisterCharacterPrefabs();
        RegisterEnemyPrefabs();
        RegisterThingPrefabs();
        RegisterBlockPrefabs();
        RegisterRunPrefabs();
    }

    /// <summary>An asset child object of parent.</summary>
    static GameObject Part(string name, GameObject parent)
    {
        // Always a prefab asset child, unlike MainScene's Child, which can make scene objects.
        return EngineHost.CreatePrefab(name, parent.transform);
    }

    static T Part<T>(string name, GameObject parent) where T : Component
    {
        return Part(name, parent).AddComponent<T>();
    }

    static GameObject Finish(string path, GameObject root)
    {
        // Finished first and then registered, so Resources.Load on the path returns the finished
        // root.
        EngineHost.FinishPrefab(root);
        Resources.Register(path, root);
        return root;
    }

    /// <summary>A body to turn, with a renderer under it.</summary>
    static Transform Body(GameObject root)
    {
        // The model is a child of body, so turning body turns the model and anything else placed
        // under body.
        GameObject body = Part("body", root);
        Part<MeshRenderer>("model", body);
        return body.transform;
    }

    /// <summary>The box a projectile's tip meets: on the object that carries the tag and the component.</summary>
    static void Hitbox(GameObject root)
    {
        BoxCollider box = root.AddComponent<BoxCollider>();
        // Centred 0.5 up and 1 high, so the box spans from the root's origin to 1 above it, 0.8
        // wide and deep.
        box.center = new Vector3(0f, 0.5f, 0f);
        box.size = new Vector3(0.8f, 1f, 0.8f);
    }

    /// <summary>A particle effect that removes itself once played.</summary>
    static GameObject Effect(string name)
    {
        // Effects are made with no parent and are not registered in Resources; the prefabs that
        // use them hold the object directly.
        GameObject effect = EngineHost.CreatePrefab(name);
        effect.AddComponent<ParticleSystem>();
        effect.AddComponent<CFX_AutoDestructShuriken>();
        EngineHost.FinishPrefab(effect);
        return effect;
    }

    static void RegisterCharacterPrefabs()
    {
        // One slash effect and one magic effect are shared by both characters and by all the
        // effect fields assigned below.
        GameObject slashEffect = Effect("slashEffect");
        GameObject magicEffect = Effect("magicEffect");
        // Only the magic effect gets the thread fix and an auto-rotate with rotation (0, 180, 0).
        magicEffect.AddComponent<CFX_ShurikenThreadFix>();
        magicEffect.AddComponent<CFX_AutoRotate>().rotation = new Vector3(0f, 180f, 0f);
        foreach (string id in new[] { "zentabex", "marco" })
        {
            GameObject root = EngineHost.CreatePrefab(id);
            root.tag = "Player";
            Player player = root.AddComponent<Player>();
            // on the player's own object, so clip events reach Player
            player.animator = root.AddComponent<Animator>();
            player.body = Body(root);
            // Hand, torso, left hand and head are each a one-element array holding a child of
            // body.
            player.hand = new[] { Part("hand", player.body.gameObject).transform };
            player.bodies = new[] { Part("torso", player.body.gameObject).transform };
            player.lefthand = new[] { Part("lefthand", player.body.gameObject).transform };
            player.heads = new[] { Part("head", player.body.gameObject).transform };
            // Loaded from equip/default_helmet, which RegisterItemPrefabs registered earlier.
            player.defaultHelmet = Resources.Load<GameObject>("equip/default_helmet").transform;
            player.hudOffset = new Vector3(0f, 2f, 0f);

            // The death ring starts inactive.
            GameObject deathRing = Part("deathRing", root);
            deathRing.SetActive(false);
            player.deathRing = deathRing.transform;

            // The capacity HUD starts inactive; its slot prefab comes from hud/ProjectileSlot,
            // registered by RegisterHudPrefabs.
            GameObject capacity = Part("capacityHUD", root);
            capacity.SetActive(false);
            player.capacityHUD = capacity.AddComponent<CapacityHUD>();
            player.capacityHUD.projectileSlotPrefab = Resources.Load<ProjectileSlot>("hud/ProjectileSlot");

            player.bowProjectile = Resources.Load<Projectile>("projectile/bow");
            player.crossBowProjectile = Resources.Load<Projectile>("projectile/crossbow");
            player.wandProjectile = Resources.Load<Projectile>("projectile/wand");
            player.bombPrefab = Resources.Load<Bomb>("bomb");

            // each attack clip calls Player.Attack partway through, as its animation event does
            foreach (string trigger in new[] { "attack_sword", "attack_staff", "attack_wand", "attack_mittelhau", "attack_bow", "attack_spear" })
            {
                // Every attack trigger's clip calls Attack at time 0.2.
                player.animator.AddClipEvent(trigger, 0.2f, "Attack");
            }
            // Chained assignment: all four weapon effect fields point to the same slashEffect
            // object, and the four magic fields below point to magicEffect.
            player.broadSwordEffect = player.longSwordEffect = player.spearEffect = player.daggerEffect = slashEffect;
            player.yellowMagicEffect = player.redMagicEffect = player.greenMagicEffect = player.blueMagicEffect = magicEffect;
            // The hitbox goes on the root, which carries the Player tag and the Player component.
            Hitbox(root);
            Finish("character/" + id, root);
        }
    }

    static void RegisterEnemyPrefabs()
    {
        foreach (string id in enemyIds)
        {
            GameObject root = EngineHost.CreatePrefab(id);
            root.tag = "Enemy";
            Enemy enemy = root.AddComponent<Enemy>();
            enemy.enemyId = id;
            enemy.body = Body(root);
            enemy.hudOffset = new Vector3(0f, 2f, 0f);
            // on the enemy's own object, so the attack clip's event reaches Enemy.Attack
            enemy.animator = root.AddComponent<Animator>();
            // The attack clip calls Attack at time 0.3.
            enemy.animator.AddClipEvent("attack", 0.3f, "Attack");
            // projectiles find enemies by this box
            root.AddComponent<BoxCollider>();
            Finish("enemy/" + id, root);
        }
    }

    static void RegisterThingPrefabs()
    {
        // MakeThing has already registered each prefab, so the fields can be set before it is
        // finished: trees take health 3, rocks 4, iron rocks 6.
        MakeThing<Zentabex.Tree>("tree").health = 3;
        MakeThing<Rock>("rock").health = 4;
        MakeThing<Rock>("rock_iron").health = 6;

        // The box gets the Box tag and the same hitbox as the characters.
        Box box = MakeThing<Box>("box");
        box.gameObject.tag = "Box";
        Hitbox(box.gameObject);
        box.startingHealth = 2;
        box.hudOffset = new Vector3(0f, 1.5f, 0f);
        // The field holds the effect's ParticleSystem component, not the effect object.
        box.deathEffect = Effect("breakEffect").GetComponent<ParticleSystem>();

        Chest chest = MakeThing<Chest>("chest");
        // on the chest's own object, so the open clip's event reaches Chest.DestroyChest
        chest.animator = chest.gameObject.AddComponent<Animator>();
        // The open clip calls DestroyChest at time 0.5.
        chest.animator.AddClipEvent("open", 0.5f, "DestroyChest");
        chest.deathEffect = Effect("openEffect").GetComponent<ParticleSystem>();

        MakeThing<Sign>("sign").hudOffset = new Vector3(0f, 2f, 0f);
        Shrine shrine = MakeThing<Shrine>("shrine");
        GameObject light = Part("light", shrine.gameObject);
        // The light starts inactive with the shrine's Light and its flicker on the same child.
        light.SetActive(false);
        shrine.light = light.AddComponent<Light>();
        // the lit shrine's fire flickers
        CampFireScript fire = light.AddComponent<CampFireScript>();
        fire.light = shrine.light;
        // The flicker keeps the light's range between 2 and 3.
        fire.minRange = 2f;
        fire.maxRange = 3f;
        NPC npc = MakeThing<NPC>("npc");
        npc.hudOffset = new Vector3(0f, 2f, 0f);
        MakeThing<Door>("door").gameObject.tag = "Door";
        // The door can be loaded by its path here because MakeThing registered it before it was
        // finished.
        Hitbox(Resources.Load<GameObject>("thing/door"));
        MakeThing<Trap>("trap");
        MakeThing<StageEvent>("event");

        // Every prefab made by MakeThing is finished here by loading it back by path; an id
        // missing from this list stays registered but unfinished.
        foreach (string id in new[] { "tree", "rock", "rock_iron", "box", "chest", "sign", "shrine", "npc", "door", "trap", "event" })
        {
            Finish("thing/" + id, Resources.Load<GameObject>("thing/" + id));
        }
    }

    /// <summary>Registered now and finished by RegisterThingPrefabs, after the family's fields are set.</summary>
    static T MakeThing<T>(string id) where T : FieldThing
    {
        // A body is added at once, so every thing has body and model children.
        GameObject root = EngineHost.CreatePrefab(id);
        T thing = root.AddComponent<T>();
        thing.body = Body(root);
        Resources.Register("thing/" + id, root);
        return thing;
    }

    static void RegisterItemPrefabs()
    {
        GameObject field = EngineHost.CreatePrefab("fielditem");
        // The field item's HUD sits 1.5 up.
        field.AddComponent<FieldItem>().hudOffset = new Vector3(0f, 1.5f, 0f);
        Body(field);
        Finish("item/field", field);

        // Every equip model goes on the EquipItem layer.
        int equipLayer = LayerMask.NameToLayer("EquipItem");
        foreach (string id in equipIds)
        {
            GameObject model = EngineHost.CreatePrefab(id);
            model.layer = equipLayer;
            model.AddComponent<MeshRenderer>();
            Finish("equip/" + id, model);
        }
    }

    static void RegisterHudPrefabs()
    {
        GameObject heart = EngineHost.CreatePrefab("heart");
        // The heart's Image is on the heart's own object.
        heart.AddComponent<HeartImageScript>().heartImage = heart.AddComponent<Image>();
        Finish("hud/Heart", heart);

        GameObject health = EngineHost.CreatePrefab("HealthHUD");
        HealthHUD healthHUD = health.AddComponent<HealthHUD>();
        // HealthHUD holds the heart prefab through its HeartImageScript.
        healthHUD.heartPrefab = heart.GetComponent<HeartImageScript>();
        healthHUD.heartContainer = Part<RectTransform>("heartContainer", health);
        // The heart container is a RectTransform child with a GridLayoutGroup on it.
        healthHUD.heartGrid = healthHUD.heartContainer.gameObject.AddComponent<GridLayoutGroup>();
        GameObject crown = Part("crown", health);
        // The crown starts inactive.
        crown.SetActive(false);
        healthHUD.crown = crown.transform;
        Finish("hud/HealthHUD", health);

        GameObject message = EngineHost.CreatePrefab("MessageHUD");
        MessageHUD messageHUD = message.AddComponent<MessageHUD>();
        GameObject container = Part("messageContainer", message);
        messageHUD.messageContainer = container.transform;
        messageHUD.titleText = Part<Text>("titleText", container);
        messageHUD.messageText = Part<Text>("messageText", container);
        // lifeTime is 3.
        messageHUD.lifeTime = 3f;
        Finish("hud/MessageHUD", message);

        GameObject canvasMessage = EngineHost.CreatePrefab("CanvasMessageHUD");
        canvasMessage.AddComponent<CanvasMessageHudScript>().messageText = canvasMessage.AddComponent<Text>();
        Finish("hud/CanvasMessageHUD", canvasMessage);

        GameObject projectileSlot = EngineHost.CreatePrefab("ProjectileSlot");
        ProjectileSlot slot = projectileSlot.AddComponent<ProjectileSlot>();
        slot.projectileImage = projectileSlot.AddComponent<Image>();
        // A slot shows white when active and half grey when disabled.
        slot.activeColor = Color.white;
        slot.disableColor = new Color(0.5f, 0.5f, 0.5f);
        Finish("hud/ProjectileSlot", projectileSlot);
    }

    static void RegisterProjectilePrefabs()
    {
        // The body flies forward in its own facing (SetDirection turns it) at speed / 0.4 cells a
        // second, the speed Player passes (3 bow and crossbow, 1.5 wand), so it covers its range
        // in the lifetime Projectile.Init gives it; the tip's trigger box hits on the way.
        foreach (string kind in new[] { "bow", "crossbow", "wand" })
        {
            GameObject root = EngineHost.CreatePrefab(kind + "Projectile");
            Projectile projectile = root.AddComponent<Projectile>();
            projectile.body = Body(root);
            Rigidbody flight = projectile.body.gameObject.AddComponent<Rigidbody>();
            flight.useLocalVelocity = true;
            // Worked through: bow and crossbow fly at 3 / 0.4 = 7.5 cells a second, the wand at
            // 1.5 / 0.4 = 3.75, along the body's local forward axis.
            flight.velocity = new Vector3(0f, 0f, (kind == "wand" ? 1.5f : 3f) / 0.4f);
            ProjectileTip tip = Part<ProjectileTip>("tip", projectile.body.gameObject);
            // The tip sits 0.5 up, the same height as the centre of the box Hitbox adds, so its
            // path crosses that box.
            tip.transform.localPosition = new Vector3(0f, 0.5f, 0f);
            BoxCollider tipBox = tip.gameObject.AddComponent<BoxCollider>();
            // A 0.2 cube that only triggers and does not collide.
            tipBox.isTrigger = true;
            tipBox.size = new Vector3(0.2f, 0.2f, 0.2f);
            // The tip and the projectile point to each other.
            tip.projectile = projectile;
            projectile.tipTransform = tip.transform;
            Finish("projectile/" + kind, root);
        }

        GameObject bomb = EngineHost.CreatePrefab("bomb");
        bomb.AddComponent<Bomb>();
        // The bomb has only a body under it.
        Body(bomb);
        Finish("bomb", bomb);
    }

    static void RegisterBlockPrefabs()
    {
        foreach (string blockName in blockNames)
        {
            GameObject root = EngineHost.CreatePrefab(blockName);
            Block block = root.AddComponent<Block>();
            // Each block's top renderer is a separate child called top.
            block.blockTopRenderer = Part<MeshRenderer>("top", root);
            block.brightColor = Color.white;
            // Dark is half grey against white for bright.
            block.darkColor = new Color(0.5f, 0.5f, 0.5f);
            Finish("block/" + blockName, root);
        }
    }

    static void RegisterRunPrefabs()
    {
        // Two tombstones, registered as tombstone/0 and tombstone/1.
        for (int i = 0; i < 2; i++)
        {
            GameObject tombstone = EngineHost.CreatePrefab("tombstone" + i);
            // The sound is "block".
            tombstone.AddComponent<Tombstone>().tombstoneSound = "block";
            Body(tombstone);
            // its drop clip plays on appearing and sounds as it lands
            tombstone.AddComponent<DefaultClip>().trigger = "drop";
            // The clip event calls PlayTobmstoneSound by that exact name at time 0.5 of the drop
            // clip.
            tombstone.AddComponent<Animator>().AddClipEvent("drop", 0.5f, "PlayTobmstoneSound");
            Finish("tombstone/" + i, tombstone);
        }

        GameObject statue = EngineHost.CreatePrefab("statue");
        // The statue has only a body.
        Body(statue);
        Finish("statue", statue);

        GameObject reviveHeart = EngineHost.CreatePrefab("ReviveHeart");
        // The ReviveHeart's Animator and Image sit on its own object.
        reviveHeart.AddComponent<ReviveHeart>().animator = reviveHeart.AddComponent<Animator>();
        reviveHeart.AddComponent<Image>();
        Finish("hud/ReviveHeart", reviveHeart);
    }
}

/// <summary>Plays an animator's default clip (named by trigger) when the object appears, as Unity's entry state does.</summary>
public class DefaultClip : MonoBehaviour
{
    /// <summary>
    /// The trigger to fire on appearing; tombstones use "drop".
    /// </summary>
    public string trigger;

    /// <summary>
    /// Start runs once for each new copy, so each tombstone fires its trigger when it first
    /// appears; it needs an Animator on the same object.
    /// </summary>
    void Start()
    {
        GetComponent<Animator>().SetTrigger(trigger);
    }
}
