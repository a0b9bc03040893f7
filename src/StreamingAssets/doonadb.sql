BEGIN TRANSACTION;

-- items : subType is the WeaponType, ToolType, PotionType or MaterialType name
-- minDifficulty ~ maxDifficulty : craft levels 1 ~ 10 the item is offered at (0 = never)
CREATE TABLE item (itemId TEXT PRIMARY KEY, itemType TEXT, itemQuality TEXT, itemOrder INTEGER, itemName TEXT, itemDesc TEXT DEFAULT '', itemImage TEXT,
    quantity INTEGER DEFAULT 1, value INTEGER DEFAULT 0, minDifficulty INTEGER, maxDifficulty INTEGER, price INTEGER, maxLevel INTEGER DEFAULT 1, subType TEXT DEFAULT '',
    isMultipleHit INTEGER DEFAULT 0, isPiercing INTEGER DEFAULT 0, isReloadingType INTEGER DEFAULT 0, isKnockBack INTEGER DEFAULT 0, capacity INTEGER DEFAULT 0, projectileRange INTEGER DEFAULT 0);

INSERT INTO item (itemId, itemType, itemQuality, itemOrder, itemName, itemImage, minDifficulty, maxDifficulty, price, subType) VALUES
    ('fist', 'weapon', 'normal', 1, 'Fist', 'item_fist', 0, 0, 0, 'fist'),
    ('hand', 'tool', 'normal', 2, 'Hand', 'item_hand', 0, 0, 0, 'hand'),
    ('body', 'armor', 'normal', 3, 'Body', 'item_body', 0, 0, 0, ''),
    ('lefthand', 'shield', 'normal', 4, 'Left Hand', 'item_lefthand', 0, 0, 0, ''),
    ('head', 'helmet', 'normal', 5, 'Head', 'item_head', 0, 0, 0, '');

INSERT INTO item (itemId, itemType, itemQuality, itemOrder, itemName, itemImage, minDifficulty, maxDifficulty, price, maxLevel, subType, isMultipleHit, isPiercing, isReloadingType, isKnockBack, capacity, projectileRange) VALUES
    ('dagger', 'weapon', 'normal', 10, 'Dagger', 'item_dagger', 1, 10, 10, 3, 'dagger', 0, 0, 0, 0, 0, 0),
    ('warhammer', 'weapon', 'normal', 11, 'Warhammer', 'item_warhammer', 2, 10, 30, 1, 'warhammer', 0, 0, 0, 1, 0, 0),
    ('broadsword', 'weapon', 'normal', 12, 'Broadsword', 'item_broadsword', 1, 10, 25, 1, 'broadsword', 1, 0, 0, 0, 0, 0),
    ('waraxe', 'weapon', 'normal', 13, 'War Axe', 'item_waraxe', 3, 10, 35, 1, 'waraxe', 1, 0, 0, 0, 0, 0),
    ('longsword', 'weapon', 'normal', 14, 'Longsword', 'item_longsword', 2, 10, 30, 1, 'longsword', 1, 0, 0, 0, 0, 0),
    ('spear', 'weapon', 'normal', 15, 'Spear', 'item_spear', 1, 10, 20, 1, 'spear', 0, 1, 0, 0, 0, 0),
    ('bow', 'weapon', 'normal', 16, 'Bow', 'item_bow', 1, 10, 25, 1, 'bow', 0, 0, 1, 0, 3, 3),
    ('crossbow', 'weapon', 'rare', 17, 'Crossbow', 'item_crossbow', 3, 10, 35, 1, 'crossbow', 0, 1, 1, 0, 2, 4),
    ('shotgun', 'weapon', 'unique', 18, 'Shotgun', 'item_shotgun', 5, 10, 60, 1, 'shotgun', 1, 0, 1, 1, 2, 3),
    ('staff_short', 'weapon', 'normal', 19, 'Short Staff', 'item_staff_short', 1, 10, 20, 1, 'staff_short', 1, 0, 0, 0, 0, 0),
    ('staff_long', 'weapon', 'normal', 20, 'Long Staff', 'item_staff_long', 3, 10, 30, 1, 'staff_long', 1, 0, 0, 0, 0, 0),
    ('staff_battle', 'weapon', 'normal', 21, 'Battle Staff', 'item_staff_battle', 4, 10, 35, 1, 'staff_battle', 1, 0, 0, 0, 0, 0),
    ('staff_war', 'weapon', 'rare', 22, 'War Staff', 'item_staff_war', 6, 10, 45, 1, 'staff_war', 1, 0, 0, 1, 0, 0),
    ('wand_burnt', 'weapon', 'normal', 23, 'Burnt Wand', 'item_wand_burnt', 2, 10, 30, 1, 'wand_burnt', 1, 0, 0, 0, 0, 3),
    ('wand_bone', 'weapon', 'rare', 24, 'Bone Wand', 'item_wand_bone', 4, 10, 40, 1, 'wand_bone', 1, 0, 0, 0, 0, 4),
    ('wand_tomb', 'weapon', 'rare', 25, 'Tomb Wand', 'item_wand_tomb', 6, 10, 50, 1, 'wand_tomb', 1, 0, 0, 0, 0, 2),
    ('wand_ghost', 'weapon', 'unique', 26, 'Ghost Wand', 'item_wand_ghost', 8, 10, 70, 1, 'wand_ghost', 1, 0, 0, 0, 0, 3);

INSERT INTO item (itemId, itemType, itemQuality, itemOrder, itemName, itemImage, minDifficulty, maxDifficulty, price, maxLevel, subType) VALUES
    ('axe', 'tool', 'normal', 30, 'Axe', 'item_axe', 1, 10, 10, 3, 'axe'),
    ('pickaxe', 'tool', 'normal', 31, 'Pickaxe', 'item_pickaxe', 1, 10, 10, 1, 'pickaxe'),
    ('leather_armor', 'armor', 'normal', 40, 'Leather Armor', 'item_leather_armor', 1, 10, 20, 1, ''),
    ('wooden_shield', 'shield', 'normal', 50, 'Wooden Shield', 'item_wooden_shield', 1, 10, 15, 1, ''),
    ('iron_helmet', 'helmet', 'normal', 60, 'Iron Helmet', 'item_iron_helmet', 1, 10, 20, 1, ''),
    ('potion_hp', 'potion', 'normal', 70, 'Health Potion', 'item_potion_hp', 1, 10, 10, 1, 'hp'),
    ('bomb', 'bomb', 'normal', 80, 'Bomb', 'item_bomb', 1, 10, 10, 1, ''),
    ('wood', 'material', 'normal', 90, 'Wood', 'item_wood', 1, 10, 0, 1, 'normal'),
    ('iron', 'material', 'normal', 91, 'Iron', 'item_iron', 1, 10, 0, 1, 'normal');

-- coins : value = coins given
INSERT INTO item (itemId, itemType, itemQuality, itemOrder, itemName, itemImage, value, minDifficulty, maxDifficulty, price) VALUES
    ('coin_yellow', 'none', 'normal', 100, 'Yellow Coin', 'item_coin_yellow', 1, 0, 0, 0),
    ('coin_red', 'none', 'normal', 101, 'Red Coin', 'item_coin_red', 5, 0, 0, 0),
    ('coin_blue', 'none', 'normal', 102, 'Blue Coin', 'item_coin_blue', 10, 0, 0, 0);

-- stats by upgrade level, from level 1; hp of a potion is the health it gives back, attack of a bomb its damage
CREATE TABLE stats (itemId TEXT, level INTEGER, attack INTEGER DEFAULT 0, defense INTEGER DEFAULT 0, efficiency INTEGER DEFAULT 0, hp INTEGER DEFAULT 0, durability INTEGER DEFAULT 0, attackSpeed TEXT DEFAULT 'normal',
    PRIMARY KEY (itemId, level));

INSERT INTO stats (itemId, level, attack, defense, efficiency, hp, durability, attackSpeed) VALUES
    ('fist', 1, 1, 0, 0, 0, 0, 'fast'),
    ('hand', 1, 0, 0, 1, 0, 0, 'normal'),
    ('body', 1, 0, 0, 0, 0, 0, 'normal'),
    ('lefthand', 1, 0, 0, 0, 0, 0, 'normal'),
    ('head', 1, 0, 0, 0, 0, 0, 'normal'),
    ('dagger', 1, 2, 0, 0, 0, 20, 'veryfast'),
    ('dagger', 2, 3, 0, 0, 0, 24, 'veryfast'),
    ('dagger', 3, 4, 0, 0, 0, 28, 'veryfast'),
    ('warhammer', 1, 5, 0, 0, 0, 12, 'veryslow'),
    ('broadsword', 1, 3, 0, 0, 0, 18, 'normal'),
    ('waraxe', 1, 4, 0, 0, 0, 15, 'slow'),
    ('longsword', 1, 3, 0, 0, 0, 18, 'normal'),
    ('spear', 1, 3, 0, 0, 0, 18, 'fast'),
    ('bow', 1, 2, 0, 0, 0, 20, 'normal'),
    ('crossbow', 1, 3, 0, 0, 0, 16, 'slow'),
    ('shotgun', 1, 4, 0, 0, 0, 10, 'veryslow'),
    ('staff_short', 1, 2, 0, 0, 0, 16, 'normal'),
    ('staff_long', 1, 2, 0, 0, 0, 16, 'normal'),
    ('staff_battle', 1, 3, 0, 0, 0, 14, 'slow'),
    ('staff_war', 1, 4, 0, 0, 0, 12, 'slow'),
    ('wand_burnt', 1, 2, 0, 0, 0, 14, 'fast'),
    ('wand_bone', 1, 3, 0, 0, 0, 12, 'normal'),
    ('wand_tomb', 1, 3, 0, 0, 0, 12, 'normal'),
    ('wand_ghost', 1, 4, 0, 0, 0, 10, 'fast'),
    ('axe', 1, 0, 0, 2, 0, 20, 'normal'),
    ('axe', 2, 0, 0, 3, 0, 24, 'normal'),
    ('axe', 3, 0, 0, 4, 0, 28, 'normal'),
    ('pickaxe', 1, 0, 0, 2, 0, 20, 'normal'),
    ('leather_armor', 1, 0, 2, 0, 2, 20, 'normal'),
    ('wooden_shield', 1, 0, 2, 0, 0, 15, 'normal'),
    ('iron_helmet', 1, 0, 1, 0, 2, 15, 'normal'),
    ('potion_hp', 1, 0, 0, 0, 2, 0, 'normal'),
    ('bomb', 1, 3, 0, 0, 0, 0, 'normal');

-- craft recipes
CREATE TABLE material (itemId TEXT, materialId TEXT, quantity INTEGER);

INSERT INTO material (itemId, materialId, quantity) VALUES
    ('broadsword', 'iron', 2),
    ('broadsword', 'wood', 1),
    ('wooden_shield', 'wood', 2),
    ('iron_helmet', 'iron', 2);

-- stages : mapStartIndex n = map file StreamingAssets/maps/map<n>.json; -100 tutorial, -act town, 0 as next = last stage
CREATE TABLE stage (stageOrder INTEGER, stageNumber INTEGER PRIMARY KEY, actNumber INTEGER, nextStageNumber INTEGER, name TEXT, description TEXT, difficulty INTEGER, enemyCount INTEGER,
    theme TEXT, mapWidth INTEGER, mapHeight INTEGER, stageType TEXT, boss TEXT, mapStartIndex INTEGER);

INSERT INTO stage (stageOrder, stageNumber, actNumber, nextStageNumber, name, description, difficulty, enemyCount, theme, mapWidth, mapHeight, stageType, boss, mapStartIndex) VALUES
    (1, -100, 1, 1, 'sc_stage_tutorial', '', 1, 0, 'grass', 9, 27, 'tutorial', '', 0),
    (2, -1, 1, 0, 'sc_stage_town', '', 1, 0, 'grass', 9, 27, 'town', '', 1),
    (3, 1, 1, 2, 'sc_stage_1', '', 1, 2, 'grass', 9, 30, 'normal', '', 2),
    (4, 2, 1, 0, 'sc_stage_2', '', 2, 0, 'cave', 9, 30, 'boss', 'dragon', 3);

-- spawn frequencies : kind item (field items), rock (rock thing ids), enemy (enemy ids)
CREATE TABLE stageset (stageNumber INTEGER, kind TEXT, id TEXT, frequency INTEGER);

INSERT INTO stageset (stageNumber, kind, id, frequency) VALUES
    (-100, 'item', 'coin_yellow', 100),
    (-100, 'rock', 'rock', 100),
    (-1, 'item', 'coin_yellow', 100),
    (-1, 'rock', 'rock', 100),
    (1, 'item', 'coin_yellow', 50),
    (1, 'item', 'coin_red', 20),
    (1, 'item', 'potion_hp', 15),
    (1, 'item', 'wood', 15),
    (1, 'rock', 'rock', 70),
    (1, 'rock', 'rock_iron', 30),
    (1, 'enemy', 'slime', 50),
    (1, 'enemy', 'goblin', 30),
    (1, 'enemy', 'mushroom', 20),
    (2, 'item', 'coin_yellow', 40),
    (2, 'item', 'coin_red', 30),
    (2, 'item', 'coin_blue', 10),
    (2, 'item', 'potion_hp', 10),
    (2, 'item', 'iron', 10),
    (2, 'rock', 'rock', 50),
    (2, 'rock', 'rock_iron', 50),
    (2, 'enemy', 'skeleton_archer', 40),
    (2, 'enemy', 'knight', 40),
    (2, 'enemy', 'goblin', 20);

-- themes : colors as #RRGGBB; block maps a terrain tile id to its block name
CREATE TABLE theme (themeName TEXT PRIMARY KEY, themeColor TEXT, lightColor TEXT, intensity TEXT, lacunarity TEXT);

INSERT INTO theme (themeName, themeColor, lightColor, intensity, lacunarity) VALUES
    ('grass', '#7DB046', '#FFF4D6', '1.0', '2.0'),
    ('cave', '#4A4A5E', '#9DA7FF', '0.6', '2.5');

CREATE TABLE block (themeName TEXT, tileId INTEGER, blockName TEXT);

INSERT INTO block (themeName, tileId, blockName) VALUES
    ('grass', 1, 'grass_ground'),
    ('grass', 2, 'grass_flower'),
    ('grass', 9, 'grass_wall'),
    ('cave', 1, 'cave_ground'),
    ('cave', 2, 'cave_gravel'),
    ('cave', 9, 'cave_wall');

-- colors for GetColor : theme names and item quality
CREATE TABLE color (key TEXT PRIMARY KEY, color TEXT);

INSERT INTO color (key, color) VALUES
    ('grass', '#7DB046'),
    ('cave', '#4A4A5E'),
    ('unique', '#E8A33D');

CREATE TABLE enemy (enemyOrder INTEGER, enemyId TEXT PRIMARY KEY, enemyName TEXT, attack INTEGER, defense INTEGER, hp INTEGER, exp INTEGER, sight INTEGER, rewardRatio INTEGER,
    attackType TEXT, movementType TEXT, rotationType TEXT, weaponType TEXT, isFloating INTEGER, isKnockBackable INTEGER, isKnockBackAttack INTEGER, hasDirection INTEGER, hasShield INTEGER);

INSERT INTO enemy (enemyOrder, enemyId, enemyName, attack, defense, hp, exp, sight, rewardRatio, attackType, movementType, rotationType, weaponType, isFloating, isKnockBackable, isKnockBackAttack, hasDirection, hasShield) VALUES
    (1, 'mushroom', 'Mushroom', 1, 0, 2, 1, 0, 30, 'normal', 'stay', 'none', 'none', 0, 1, 0, 0, 0),
    (2, 'slime', 'Slime', 1, 0, 4, 2, 3, 40, 'normal', 'chase', 'toPlayer', 'fist', 0, 1, 0, 1, 0),
    (3, 'goblin', 'Goblin', 2, 0, 4, 3, 4, 50, 'normal', 'chase', 'toPlayer', 'spear', 0, 1, 0, 1, 0),
    (4, 'skeleton_archer', 'Skeleton Archer', 2, 0, 4, 3, 5, 50, 'normal', 'stay', 'toPlayer', 'bow', 0, 1, 0, 1, 0),
    (5, 'knight', 'Knight', 1, 0, 4, 5, 4, 60, 'normal', 'chase', 'toPlayer', 'longsword', 0, 0, 1, 1, 1),
    (6, 'dragon', 'Dragon', 1, 0, 2, 20, 6, 100, 'normal', 'stay', 'toPlayer', 'firebreath', 1, 0, 0, 1, 0);

-- field things; a box is broken with the weapon, so its type is weapon; event = stage event
CREATE TABLE thing (thingId TEXT PRIMARY KEY, thingType TEXT, rewardRatio INTEGER);

INSERT INTO thing (thingId, thingType, rewardRatio) VALUES
    ('tree', 'tree', 100),
    ('rock', 'rock', 100),
    ('rock_iron', 'rock', 100),
    ('box', 'weapon', 60),
    ('chest', 'chest', 100),
    ('sign', 'sign', 0),
    ('shrine', 'shrine', 0),
    ('npc', 'npc', 0),
    ('door', 'door', 0),
    ('trap', 'trap', 0),
    ('event', 'none', 0);

-- drop tables of enemies and things (ownerId = enemyId or thingId)
CREATE TABLE drop_item (ownerId TEXT, itemId TEXT, frequency INTEGER);

INSERT INTO drop_item (ownerId, itemId, frequency) VALUES
    ('mushroom', 'coin_yellow', 70),
    ('mushroom', 'potion_hp', 30),
    ('slime', 'coin_yellow', 80),
    ('slime', 'wood', 20),
    ('goblin', 'coin_yellow', 50),
    ('goblin', 'coin_red', 30),
    ('goblin', 'iron', 20),
    ('skeleton_archer', 'coin_red', 50),
    ('skeleton_archer', 'bow', 20),
    ('skeleton_archer', 'iron', 30),
    ('knight', 'coin_red', 40),
    ('knight', 'coin_blue', 20),
    ('knight', 'longsword', 20),
    ('knight', 'iron_helmet', 20),
    ('dragon', 'coin_blue', 100),
    ('tree', 'wood', 80),
    ('tree', 'coin_yellow', 20),
    ('rock', 'coin_yellow', 70),
    ('rock', 'coin_red', 30),
    ('rock_iron', 'iron', 100),
    ('box', 'coin_yellow', 50),
    ('box', 'potion_hp', 30),
    ('box', 'bomb', 20),
    ('chest', 'coin_red', 50),
    ('chest', 'coin_blue', 50);

-- playable characters and their start gear ('' = none)
CREATE TABLE character (characterOrder INTEGER, characterId TEXT PRIMARY KEY, characterName TEXT, characterDesc TEXT, hp INTEGER, attack INTEGER, efficiency INTEGER, defense INTEGER,
    startWeaponId TEXT, startToolId TEXT, startArmorId TEXT, startShieldId TEXT, startHelmetId TEXT);

INSERT INTO character (characterOrder, characterId, characterName, characterDesc, hp, attack, efficiency, defense, startWeaponId, startToolId, startArmorId, startShieldId, startHelmetId) VALUES
    (1, 'zentabex', 'Zentabex', 'A wandering hero with a dagger and an axe.', 6, 1, 1, 0, 'dagger', 'axe', '', '', ''),
    (2, 'marco', 'Marco', 'A traveller who trusts his bow.', 4, 1, 2, 0, 'bow', 'pickaxe', 'leather_armor', '', '');

-- quests : goal count and score reward per difficulty step
CREATE TABLE quest (questId TEXT PRIMARY KEY, goal INTEGER, reward INTEGER);

INSERT INTO quest (questId, goal, reward) VALUES
    ('stage', 2, 50),
    ('box', 3, 30),
    ('shrine', 1, 30);

-- translations : one column per LanguageType name
CREATE TABLE translate (key TEXT PRIMARY KEY, english TEXT, korean TEXT, japanese TEXT, chinese TEXT);

INSERT INTO translate (key, english, korean, japanese, chinese) VALUES
    ('sc_box_msg1', 'Too sturdy. I need a stronger hit!', '너무 단단해. 더 강하게 쳐야 해!', '硬すぎる。もっと強く叩かないと！', '太结实了，得用更大的力气！'),
    ('sc_player_notenoughcoin', 'Not enough coins!', '코인이 부족해!', 'コインが足りない！', '金币不够！'),
    ('sc_stage_tutorial', 'Tutorial', '튜토리얼', 'チュートリアル', '教程'),
    ('sc_stage_town', 'Town', '마을', '町', '城镇'),
    ('sc_sign_tip', 'Tip', '도움말', 'ヒント', '提示'),
    ('sc_sign_town', 'Town', '마을', '町', '城镇'),
    ('sc_tutorial_msg1', 'Swipe to move. Swipe toward a monster to face it, then touch and hold to attack.', '스와이프해서 이동하세요. 몬스터 쪽으로 스와이프하면 몬스터를 바라보고, 길게 누르면 공격합니다.', 'スワイプで移動。モンスターの方へスワイプすると向きを変え、長押しで攻撃します。', '滑动来移动。朝怪物滑动即可面向它，长按即可攻击。'),
    ('sc_tutorial_msg2', 'Break boxes and trees to find items.', '상자와 나무를 부수면 아이템이 나옵니다.', '箱や木を壊すとアイテムが見つかります。', '打破箱子和树木可以找到道具。'),
    ('sc_tutorial_msg3', 'Go up to leave the stage.', '위로 올라가면 스테이지를 나갑니다.', '上へ進むとステージを出ます。', '向上走即可离开关卡。'),
    ('sc_town_msg1', 'Buy gear with coins, then go up to the next stage.', '코인으로 장비를 사고 위로 올라가 다음 스테이지로 가세요.', 'コインで装備を買って、上へ進み次のステージへ。', '用金币购买装备，然后向上前往下一关。'),
    ('sc_npc_msg1', 'Take care out there, traveller.', '조심해서 다녀오게, 여행자여.', '気をつけて行くんだよ、旅の人。', '旅行者，路上小心。'),
    ('ui_act', 'Act', '액트', 'アクト', '章节'),
    ('ui_attack', 'Attack', '공격력', '攻撃力', '攻击力'),
    ('ui_best', 'Best', '최고 기록', 'ベスト', '最佳'),
    ('ui_block', 'Block!', '막기!', 'ブロック！', '格挡！'),
    ('ui_cleargame', 'Game Clear!', '게임 클리어!', 'ゲームクリア！', '通关！'),
    ('ui_coin', 'Coin', '코인', 'コイン', '金币'),
    ('ui_combo_2', 'Double Kill!', '더블 킬!', 'ダブルキル！', '双杀！'),
    ('ui_combo_3', 'Triple Kill!', '트리플 킬!', 'トリプルキル！', '三杀！'),
    ('ui_combo_4', 'Quadra Kill!', '쿼드라 킬!', 'クアドラキル！', '四杀！'),
    ('ui_combo_5', 'Penta Kill!', '펜타 킬!', 'ペンタキル！', '五杀！'),
    ('ui_combo_6', '6 Kills!', '6연속 처치!', '6連続キル！', '六连杀！'),
    ('ui_combo_7', '7 Kills!', '7연속 처치!', '7連続キル！', '七连杀！'),
    ('ui_combo_8', '8 Kills!', '8연속 처치!', '8連続キル！', '八连杀！'),
    ('ui_combo_9', '9 Kills!', '9연속 처치!', '9連続キル！', '九连杀！'),
    ('ui_combo_10', '10 Kills!', '10연속 처치!', '10連続キル！', '十连杀！'),
    ('ui_critical', 'Critical!', '치명타!', 'クリティカル！', '暴击！'),
    ('ui_defense', 'Defense', '방어력', '防御力', '防御力'),
    ('ui_durability', 'Durability', '내구도', '耐久度', '耐久度'),
    ('ui_efficiency', 'Efficiency', '효율', '効率', '效率'),
    ('ui_hp', 'HP', '체력', '体力', '生命'),
    ('ui_knockback', 'Knockback', '넉백', 'ノックバック', '击退'),
    ('ui_msg_normal', 'A fair challenge for a new hero.', '새로운 영웅을 위한 알맞은 도전.', '新しい英雄にちょうどいい挑戦。', '适合新英雄的挑战。'),
    ('ui_msg_nightmare', 'Monsters are twice as strong.', '몬스터가 두 배로 강합니다.', 'モンスターが2倍強い。', '怪物强度翻倍。'),
    ('ui_msg_hell', 'Monsters are four times as strong.', '몬스터가 네 배로 강합니다.', 'モンスターが4倍強い。', '怪物强度翻四倍。'),
    ('ui_stage', 'Stage', '스테이지', 'ステージ', '关卡'),
    ('ui_start', 'Start!', '시작!', 'スタート！', '开始！'),
    ('ui_town', 'Town', '마을', '町', '城镇'),
    ('ui_tutorial', 'Tutorial', '튜토리얼', 'チュートリアル', '教程'),
    ('ui_unlockmessage', '{0} unlocked!', '{0} 잠금 해제!', '{0}がアンロックされました！', '{0}已解锁！'),
    ('ui_on', 'On', '켜짐', 'オン', '开'),
    ('ui_off', 'Off', '꺼짐', 'オフ', '关'),
    ('ui_quality_status_low', 'Low', '낮음', '低', '低'),
    ('ui_quality_status_high', 'High', '높음', '高', '高'),
    ('ui_phone', 'Phone', '휴대폰', 'スマホ', '手机'),
    ('ui_tablet', 'Tablet', '태블릿', 'タブレット', '平板'),
    ('ui_control_swipe1', 'Swipe', '스와이프', 'スワイプ', '滑动'),
    ('ui_control_swipe2', 'Swipe and Tap', '스와이프와 탭', 'スワイプとタップ', '滑动加点击'),
    ('ui_control_dpad', 'D-Pad', '방향 패드', '十字キー', '方向键'),
    ('ui_endrun', 'End Run', '탐험 종료', '冒険を終える', '结束冒险'),
    ('ui_none', 'Item', '아이템', 'アイテム', '道具'),
    ('ui_weapon', 'Weapon', '무기', '武器', '武器'),
    ('ui_tool', 'Tool', '도구', '道具', '工具'),
    ('ui_armor', 'Armor', '갑옷', '鎧', '护甲'),
    ('ui_shield', 'Shield', '방패', '盾', '盾牌'),
    ('ui_helmet', 'Helmet', '투구', '兜', '头盔'),
    ('ui_potion', 'Potion', '물약', 'ポーション', '药水'),
    ('ui_material', 'Material', '재료', '素材', '材料'),
    ('ui_bomb', 'Bomb', '폭탄', '爆弾', '炸弹'),
    ('ui_veryfast', 'Very Fast', '매우 빠름', 'とても速い', '极快'),
    ('ui_fast', 'Fast', '빠름', '速い', '快'),
    ('ui_normal', 'Normal', '보통', '普通', '普通'),
    ('ui_slow', 'Slow', '느림', '遅い', '慢'),
    ('ui_veryslow', 'Very Slow', '매우 느림', 'とても遅い', '极慢'),
    ('ui_difficulty_normal', 'Normal', '노멀', 'ノーマル', '普通'),
    ('ui_difficulty_nightmare', 'Nightmare', '나이트메어', 'ナイトメア', '噩梦'),
    ('ui_difficulty_hell', 'Hell', '헬', 'ヘル', '地狱'),
    ('ui_difficulty_EASY', 'Normal', '노멀', 'ノーマル', '普通'),
    ('ui_difficulty_NORMAL', 'Nightmare', '나이트메어', 'ナイトメア', '噩梦'),
    ('ui_difficulty_HARD', 'Hell', '헬', 'ヘル', '地狱'),
    ('quest_stage', 'Clear {0} stages', '스테이지 {0}개 클리어', 'ステージを{0}回クリア', '通关{0}个关卡'),
    ('quest_box', 'Break {0} boxes', '상자 {0}개 부수기', '箱を{0}個壊す', '打破{0}个箱子'),
    ('quest_shrine', 'Pray at {0} shrine', '제단 {0}곳에서 기도하기', '祭壇で{0}回祈る', '在{0}座神坛祈祷'),
    ('ui_taptoplay', 'Tap to Play', '탭하여 시작', 'タップしてスタート', '点击开始'),
    ('ui_continue', 'Continue', '이어하기', 'つづける', '继续'),
    ('ui_upgrade', 'Upgrade', '강화', '強化', '强化'),
    ('ui_monster', 'Monsters', '몬스터', 'モンスター', '怪物'),
    ('ui_setting', 'Settings', '설정', '設定', '设置'),
    ('ui_language', 'Language', '언어', '言語', '语言'),
    ('ui_audio', 'Sound', '사운드', 'サウンド', '声音'),
    ('ui_quality', 'Quality', '품질', '画質', '画质'),
    ('ui_control', 'Control', '조작', '操作', '操作'),
    ('ui_padding', 'Padding', '여백', '余白', '边距'),
    ('ui_uitype', 'Screen', '화면', '画面', '屏幕'),
    ('ui_credit', 'Credits', '만든 사람들', 'クレジット', '制作人员'),
    ('ui_back', 'Back', '뒤로', '戻る', '返回'),
    ('ui_character', 'Character', '캐릭터', 'キャラクター', '角色'),
    ('ui_select', 'Select', '선택', '選択', '选择'),
    ('ui_difficulty', 'Difficulty', '난이도', '難易度', '难度'),
    ('ui_nightmare', 'Nightmare', '나이트메어', 'ナイトメア', '噩梦'),
    ('ui_hell', 'Hell', '헬', 'ヘル', '地狱'),
    ('ui_rebirth', 'Rebirth', '환생', '転生', '转生'),
    ('ui_pause', 'Pause', '일시 정지', '一時停止', '暂停'),
    ('ui_resume', 'Resume', '계속하기', '再開', '继续游戏'),
    ('ui_giveup', 'Save and Quit', '저장 후 종료', 'セーブして終了', '保存并退出'),
    ('ui_skiptutorial', 'Skip Tutorial', '튜토리얼 건너뛰기', 'チュートリアルをスキップ', '跳过教程'),
    ('ui_craft', 'Craft', '제작', 'クラフト', '制作'),
    ('ui_junk', 'Drop', '버리기', '捨てる', '丢弃'),
    ('ui_lock', 'Lock', '잠금', 'ロック', '锁定'),
    ('ui_revive', 'Revive', '부활', '復活', '复活'),
    ('ui_gameover', 'Game Over', '게임 오버', 'ゲームオーバー', '游戏结束'),
    ('ui_main', 'Main Menu', '메인 메뉴', 'メインメニュー', '主菜单'),
    ('ui_doublecoin', 'Double Coins', '코인 두 배', 'コイン2倍', '金币翻倍'),
    ('ui_result', 'Result', '결과', '結果', '结算'),
    ('ui_kill', 'Kill', '처치', '撃破', '击杀'),
    ('ui_combo', 'Combo', '콤보', 'コンボ', '连击'),
    ('ui_crafting', 'Crafting', '제작', 'クラフト', '制作'),
    ('ui_shrine', 'Shrine', '제단', '祭壇', '神坛'),
    ('ui_quest', 'Quest', '퀘스트', 'クエスト', '任务'),
    ('ui_total', 'Total', '합계', '合計', '总计'),
    ('ui_level', 'Level', '레벨', 'レベル', '等级'),
    ('ui_score', 'Score', '점수', 'スコア', '分数'),
    ('ui_leaderboard', 'Leaderboard', '순위표', 'ランキング', '排行榜'),
    ('ui_achievement', 'Achievements', '업적', '実績', '成就'),
    ('fist', 'Fist', '주먹', '拳', '拳头'),
    ('hand', 'Hand', '맨손', '素手', '徒手'),
    ('body', 'Body', '맨몸', '素肌', '身体'),
    ('lefthand', 'Left Hand', '왼손', '左手', '左手'),
    ('head', 'Head', '머리', '頭', '头部'),
    ('dagger', 'Dagger', '단검', 'ダガー', '匕首'),
    ('warhammer', 'Warhammer', '전투 망치', 'ウォーハンマー', '战锤'),
    ('broadsword', 'Broadsword', '브로드소드', 'ブロードソード', '阔剑'),
    ('waraxe', 'War Axe', '전투 도끼', 'バトルアックス', '战斧'),
    ('longsword', 'Longsword', '롱소드', 'ロングソード', '长剑'),
    ('spear', 'Spear', '창', '槍', '长矛'),
    ('bow', 'Bow', '활', '弓', '弓'),
    ('crossbow', 'Crossbow', '석궁', 'クロスボウ', '弩'),
    ('shotgun', 'Shotgun', '샷건', 'ショットガン', '霰弹枪'),
    ('staff_short', 'Short Staff', '짧은 지팡이', 'ショートスタッフ', '短杖'),
    ('staff_long', 'Long Staff', '긴 지팡이', 'ロングスタッフ', '长杖'),
    ('staff_battle', 'Battle Staff', '전투 지팡이', 'バトルスタッフ', '战斗法杖'),
    ('staff_war', 'War Staff', '전쟁 지팡이', 'ウォースタッフ', '战争法杖'),
    ('wand_burnt', 'Burnt Wand', '그을린 완드', '焦げたワンド', '焦黑魔杖'),
    ('wand_bone', 'Bone Wand', '뼈 완드', '骨のワンド', '骨魔杖'),
    ('wand_tomb', 'Tomb Wand', '무덤 완드', '墓のワンド', '墓穴魔杖'),
    ('wand_ghost', 'Ghost Wand', '유령 완드', '幽霊のワンド', '幽灵魔杖'),
    ('axe', 'Axe', '도끼', '斧', '斧头'),
    ('pickaxe', 'Pickaxe', '곡괭이', 'つるはし', '镐'),
    ('leather_armor', 'Leather Armor', '가죽 갑옷', '革の鎧', '皮甲'),
    ('wooden_shield', 'Wooden Shield', '나무 방패', '木の盾', '木盾'),
    ('iron_helmet', 'Iron Helmet', '철 투구', '鉄の兜', '铁盔'),
    ('potion_hp', 'Health Potion', '체력 물약', '回復ポーション', '生命药水'),
    ('bomb', 'Bomb', '폭탄', '爆弾', '炸弹'),
    ('wood', 'Wood', '나무', '木材', '木材'),
    ('iron', 'Iron', '철', '鉄', '铁'),
    ('coin_yellow', 'Yellow Coin', '노란 코인', '黄色のコイン', '黄金币'),
    ('coin_red', 'Red Coin', '빨간 코인', '赤いコイン', '红金币'),
    ('coin_blue', 'Blue Coin', '파란 코인', '青いコイン', '蓝金币');

COMMIT;
