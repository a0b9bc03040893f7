/*
 * Turns pointer, key and on-screen button input into player actions, using the control type read
 * once from the "control" pref in Awake. In d-pad mode the arrow buttons send one move each, and
 * the public isTouching flag starts a held attack. In swipe modes Update follows each press from
 * mouse-down. After holdingTime the press becomes a hold that rotates the player. Otherwise it
 * sends one swipe once the drag passes minSwipeDistance, or a tap on release. isTouching and
 * isHolding carry a press across frames, and every action and zoom call goes through the
 * PlayManager on the same GameObject.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Zentabex
{
    /*  InputManager class
     *  this monobehaviour manage input event of users
     *  there are 4 event type
     *  1. swipeup
     *  2. swipedown
     *  3. swipeleft
     *  4. swiperight
     *  two control types are supported
     *  1. d-pad
     *  2. swipe
     *  some specific event relate
     *  1. isTouching : it know that user is tap or swipe
     *  2. isHolding : holding -> attack and rotate instead of moving
    */
    public class InputManager : MonoBehaviour 
    {
        // it glue all playmanager-related stuff
        private PlayManager pm;
        // control type : either dpad or swipe
        public ControlType controlType;

        // touch start position
        private Vector3 touchStartPosition;
        // touch start time
        public float touchStartTime;
        // is touching
        public bool isTouching;
        // is holding
        public bool isHolding;
        // holding time (default 0.25f)
        private float holdingTime = 0.25f;
        // minimum swipe distance (default 20f)
        private float minSwipeDistance = 20f;
        // df direction
        public Direction direction = Direction.None;
        // is zoomed
        private bool isZoom;
        // for dpad mode
        [Header("UI")]
        public GameObject arrowButtonWrapper;
        /// <summary>
        /// Hidden with arrowButtonWrapper in Init whenever the saved control type is not dpad.
        /// </summary>
        public GameObject attackButtonWrappe;
        public Button arrowUpButton;
        public Button arrowRightButton;
        public Button arrowDownButton;
        public Button arrowLeftButton;
        public Button attackButton;

        // load control type and init
        private void Awake()
        {
            // pm must sit on the same GameObject, because every player action, weapon change and
            // camera zoom below is reached through it.
            pm = GetComponent<PlayManager>();
            // Enum.Parse throws if the saved string is not a ControlType member name, and "swipe"
            // is parsed when nothing is saved. The type is read only here, so a changed pref takes
            // effect only when this component wakes again.
            controlType = (ControlType)System.Enum.Parse(typeof(ControlType), PlayerPrefs.GetString("control", "swipe"));
            // Init must run after controlType is set, since the choice between adding listeners
            // and hiding the buttons is based on it.
            Init();
        }

        // In d-pad mode
        // directional buttons trigger player action when not holding
        // otherwise hide d-pad buttons
        private void Init()
        {
            // Listeners are added only in d-pad mode. Each arrow sends its move once per click,
            // and a click is ignored while isHolding is true, so a held attack is not mixed with a
            // move.
            if (controlType == ControlType.dpad)
            {
                arrowUpButton.onClick.AddListener(() =>
                {
                    if (!isHolding)
                    {
                        pm.prm.player.Action(TouchInput.SwipeUp);
                    }
                });
                arrowRightButton.onClick.AddListener(() =>
                {
                    if (!isHolding)
                    {
                        pm.prm.player.Action(TouchInput.SwipeRight);
                    }
                });
                arrowDownButton.onClick.AddListener(() =>
                {
                    if (!isHolding)
                    {
                        pm.prm.player.Action(TouchInput.SwipeDown);
                    }
                });
                arrowLeftButton.onClick.AddListener(() =>
                {
                    if (!isHolding)
                    {
                        pm.prm.player.Action(TouchInput.SwipeLeft);
                    }
                });

            }
            else
            {
                // Every non-dpad type hides both button groups, but only swipe, swipe1 and swipe2
                // are then handled in Update.
                arrowButtonWrapper.SetActive(false);
                attackButtonWrappe.SetActive(false);
            }
        }

        // input updating
        private void Update()
        {
            // d-pad on
            if (controlType == ControlType.dpad)
            {
                // is touching == true -> start holding and attack
                if (isTouching)
                {
                    // isHolding makes this block run once per press: equip the weapon, set the
                    // holding state and fire one attack trigger. It re-arms only after isTouching
                    // goes false and the else branch clears isHolding. In this mode the class
                    // never sets isTouching itself, so the hold starts from whatever writes that
                    // public field. Weapon types outside every group get the holding state but no
                    // trigger.
                    if (!isHolding)
                    {
                        // set player weapon
                        pm.prm.SetWeaponOrToolToPlayer(pm.prm.weaponSlot.itemData);
                        // holding = done
                        isHolding = true;
                        // holding animation state
                        pm.prm.player.animator.SetBool("holding", true);
                        // strike attack
                        if (pm.prm.player.weapon.weaponType == WeaponType.fist ||
                          pm.prm.player.weapon.weaponType == WeaponType.dagger ||
                          pm.prm.player.weapon.weaponType == WeaponType.longsword ||
                          pm.prm.player.weapon.weaponType == WeaponType.warhammer)
                        {
                            pm.prm.player.isPlayerAttacking = true;
                            pm.prm.player.animator.SetTrigger("attack_sword");
                        }
                        // magic attack - by magic stick
                        else if (pm.prm.player.weapon.weaponType == WeaponType.staff_short ||
                          pm.prm.player.weapon.weaponType == WeaponType.staff_long ||
                          pm.prm.player.weapon.weaponType == WeaponType.staff_battle ||
                          pm.prm.player.weapon.weaponType == WeaponType.staff_war)
                        {
                            pm.prm.player.isPlayerAttacking = true;
                            pm.prm.player.animator.SetTrigger("attack_staff");
                        }
                        // magic attack - by magic wand
                        else if (pm.prm.player.weapon.weaponType == WeaponType.wand_burnt ||
                          pm.prm.player.weapon.weaponType == WeaponType.wand_bone ||
                          pm.prm.player.weapon.weaponType == WeaponType.wand_tomb ||
                          pm.prm.player.weapon.weaponType == WeaponType.wand_ghost)
                        {
                            pm.prm.player.isPlayerAttacking = true;
                            pm.prm.player.animator.SetTrigger("attack_wand");
                        }
                        // strike attack - mittelhau
                        else if (pm.prm.player.weapon.weaponType == WeaponType.broadsword ||
                          pm.prm.player.weapon.weaponType == WeaponType.waraxe)
                        {
                            pm.prm.player.isPlayerAttacking = true;
                            pm.prm.player.animator.SetTrigger("attack_mittelhau");
                        }
                        // projectile attack - bow, crossbow, shotgun
                        else if (pm.prm.player.weapon.weaponType == WeaponType.bow ||
                          pm.prm.player.weapon.weaponType == WeaponType.crossbow ||
                          pm.prm.player.weapon.weaponType == WeaponType.shotgun)
                        {
                          // only with projectile left, not reloading and not attacking
                          if (pm.prm.player.remainProjectile > 0 &&
                            !pm.prm.player.isProjectileReloading &&
                            !pm.prm.player.isPlayerAttacking)
                          {
                            // Unlike the other groups, the ranged group checks isPlayerAttacking
                            // before setting it, so a shot in progress is not restarted. With no
                            // projectiles left or while reloading, the hold starts with no attack.
                            pm.prm.player.isPlayerAttacking = true;
                            pm.prm.player.animator.SetTrigger("attack_bow");
                          }
                        }
                        // strike attack - spear
                        else if (pm.prm.player.weapon.weaponType == WeaponType.spear)
                        {
                            pm.prm.player.isPlayerAttacking = true;
                            pm.prm.player.animator.SetTrigger("attack_spear");
                        }
                    }
                }
                else
                {
                    // release holding
                    if (isHolding)
                    {
                        // set animation param.
                        pm.prm.player.animator.SetBool("holding", false);
                        // return holding status.
                        isHolding = false;
                    }
                }
            }
            // swipe mode
            else if (controlType == ControlType.swipe ||
               controlType == ControlType.swipe1 ||
               controlType == ControlType.swipe2)
            {
                // init direction
                direction = Direction.None;

                // zoom in while holding
                if (!isZoom && isHolding)
                {
                    // init zoom
                    isZoom = true;
                    // pm - cc(cross cam)
                    pm.cc.HoldZoomIn();
                }
                else if (isZoom && !isHolding)
                {
                    // return not zoomed
                    isZoom = false;
                    // reset zoom status
                    pm.cc.ReleaseZoomOut();
                }

                // when UI button touched / player dead / craft panel opened - abandon an input
                if (IsUITouched() || pm.prm.isPlayerDead || pm.pum.isCraftPanelOpend)
                {
                    // The zoom update runs before this early return, so zoom still follows
                    // isHolding even when input is blocked. A press that starts on a UI button
                    // never sets isTouching, and a release here still ends the touch.
                    if (Input.GetMouseButtonUp(0))
                    {
                        pm.prm.player.animator.SetBool("holding", false);
                        isHolding = false;
                        isTouching = false;
                    }
                    // Returning here also skips the keyboard input further down, so arrow keys and
                    // space are blocked in the same cases.
                    return;
                }

                // mouse event
                if (Input.GetMouseButtonDown(0))
                {
                    // set start val
                    touchStartPosition = Input.mousePosition;
                    isTouching = true;
                    // realtimeSinceStartup ignores Time.timeScale, so the hold threshold still
                    // measures real time while the game is slowed or paused.
                    touchStartTime = Time.realtimeSinceStartup;
                }

                // is touching - check holding + using attack

                if (isTouching)
                {
                    // check holding time
                    if (!isHolding && Time.realtimeSinceStartup - touchStartTime > holdingTime)
                    {
                        // holding is working
                        isHolding = true;
                        // holding animation state
                        pm.prm.player.animator.SetBool("holding", true);
                        // strike attack
                        if (pm.prm.player.weapon.weaponType == WeaponType.fist ||
                          pm.prm.player.weapon.weaponType == WeaponType.dagger ||
                          pm.prm.player.weapon.weaponType == WeaponType.longsword ||
                          pm.prm.player.weapon.weaponType == WeaponType.warhammer)
                        {
                            // A hold begins once more than holdingTime has passed since
                            // mouse-down. For example, a press at 10.00 s and a frame at 10.26 s
                            // give 0.26 > 0.25. Unlike d-pad mode, these triggers leave
                            // isPlayerAttacking unchanged, and the weapon is equipped only later
                            // in the same frame, at the rotation step.
                            pm.prm.player.animator.SetTrigger("attack_sword");
                        }
                        // magic attack - staff
                        else if (pm.prm.player.weapon.weaponType == WeaponType.staff_short ||
                          pm.prm.player.weapon.weaponType == WeaponType.staff_long ||
                          pm.prm.player.weapon.weaponType == WeaponType.staff_battle ||
                          pm.prm.player.weapon.weaponType == WeaponType.staff_war)
                        {
                            pm.prm.player.animator.SetTrigger("attack_staff");
                        }
                        // magic attack - wand
                        else if (pm.prm.player.weapon.weaponType == WeaponType.wand_burnt ||
                          pm.prm.player.weapon.weaponType == WeaponType.wand_bone ||
                          pm.prm.player.weapon.weaponType == WeaponType.wand_tomb ||
                          pm.prm.player.weapon.weaponType == WeaponType.wand_ghost)
                        {
                            pm.prm.player.animator.SetTrigger("attack_wand");
                        }
                        // strike attack - mittelhau
                        else if (pm.prm.player.weapon.weaponType == WeaponType.broadsword ||
                          pm.prm.player.weapon.weaponType == WeaponType.waraxe)
                        {
                            pm.prm.player.animator.SetTrigger("attack_mittelhau");
                        }
                        // projectile attack - bow, crossbow, shotgun
                        else if (pm.prm.player.weapon.weaponType == WeaponType.bow ||
                          pm.prm.player.weapon.weaponType == WeaponType.crossbow ||
                          pm.prm.player.weapon.weaponType == WeaponType.shotgun)
                        {
                            // only with projectile left, not reloading and not attacking
                            if (pm.prm.player.remainProjectile > 0 &&
                              !pm.prm.player.isProjectileReloading &&
                              !pm.prm.player.isPlayerAttacking)
                            {
                                pm.prm.player.animator.SetTrigger("attack_bow");
                            }
                        }
                        // strike attack - spear
                        else if (pm.prm.player.weapon.weaponType == WeaponType.spear)
                        {
                            pm.prm.player.animator.SetTrigger("attack_spear");
                        }
                    }

                    // check direction
                    Vector3 touchEndPosition = Input.mousePosition;
                    // Distance and vector are measured from the press start to the current pointer
                    // each frame. The swipe is therefore judged on the total drag, not on movement
                    // per frame.
                    float swipeDistance = Vector3.Distance(touchStartPosition, touchEndPosition);
                    // The vector is start minus end, so its signs are inverted: a negative x means
                    // the pointer moved right, and a positive y means it moved down.
                    Vector3 swipeVector = touchStartPosition - touchEndPosition;

                    // Example: start (100,100) and now (160,120) give (-60,-20); x < 0 and 60 >
                    // 20, so Right. A tie |x| == |y| is resolved vertically, and x == 0 falls to
                    // the vertical checks. Any non-zero vector gets a direction; only a zero
                    // vector leaves None.
                    if (swipeVector.x < 0)
                    {
                        if (Mathf.Abs(swipeVector.x) > Mathf.Abs(swipeVector.y))
                        {
                            direction = Direction.Right;
                        }
                        else
                        {
                            if (swipeVector.y > 0)
                            {
                                direction = Direction.Down;
                            }
                            else if (swipeVector.y < 0)
                            {
                                direction = Direction.Up;
                            }
                        }
                    }
                    else if (Mathf.Abs(swipeVector.x) > Mathf.Abs(swipeVector.y))
                    {
                        direction = Direction.Left;
                    }
                    else
                    {
                        if (swipeVector.y > 0)
                        {
                            direction = Direction.Down;
                        }
                        else if (swipeVector.y < 0)
                        {
                            direction = Direction.Up;
                        }
                    }

                    // rotation
                    if (isHolding)
                    {
                        // The weapon slot is re-equipped on every frame of a hold, including the
                        // frame the hold started.
                        pm.prm.SetWeaponOrToolToPlayer(pm.prm.weaponSlot.itemData);

                        // While holding, a drag beyond half the threshold (10 px) turns the player
                        // toward the drag at half the normal rotation duration instead of moving.
                        // A distance above zero guarantees direction is not None here.
                        if (swipeDistance > minSwipeDistance * 0.5f)
                        {
                            pm.prm.player.RotateBody(direction, pm.prm.player.rotationDuration * 0.5f, true, true);
                        }

                        // Releasing ends the hold with no move or tap, so a long press never also
                        // sends a tap.
                        if (Input.GetMouseButtonUp(0))
                        {
                            pm.prm.player.animator.SetBool("holding", false);
                            isHolding = false;
                            isTouching = false;
                        }
                    }
                    else if (swipeDistance > minSwipeDistance)
                    {
                        // A drag counts as a swipe only if it passes 20 px before the hold starts;
                        // after that, the same drag rotates instead. The SwipeDown default is
                        // never kept, since a distance over 20 always sets a direction. For the
                        // vector (-60,-20), with distance about 63, this sends SwipeRight.
                        TouchInput touchInput = TouchInput.SwipeDown;

                        switch (direction)
                        {
                            case Direction.Up:
                                touchInput = TouchInput.SwipeUp;
                                break;
                            case Direction.Right:
                                touchInput = TouchInput.SwipeRight;
                                break;
                            case Direction.Down:
                                touchInput = TouchInput.SwipeDown;
                                break;
                            case Direction.Left:
                                touchInput = TouchInput.SwipeLeft;
                                break;
                        }

                        // isTouching is cleared right after the action, so one press gives at most
                        // one move even if the finger keeps dragging. The next move needs a new
                        // mouse-down.
                        pm.prm.player.Action(touchInput);
                        pm.prm.player.animator.SetBool("holding", false);
                        isHolding = false;
                        isTouching = false;
                    }
                    else if (Input.GetMouseButtonUp(0))
                    {
                        pm.prm.player.animator.SetBool("holding", false);
                        isHolding = false;
                        isTouching = false;
                        // A tap is sent on release only when the press stayed within 20 px and
                        // never reached the hold time, as with a quick 5 px touch.
                        pm.prm.player.Action(TouchInput.Tap); // get item
                    }
                }

                // keyboard event
                if (Input.GetKeyDown(KeyCode.UpArrow))
                {
                    // Keys are checked only in swipe modes. Several keys pressed in the same frame
                    // each send their own action, in the order up, right, down, left, space.
                    pm.prm.player.Action(TouchInput.SwipeUp);
                }
                if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    pm.prm.player.Action(TouchInput.SwipeRight);
                }
                if (Input.GetKeyDown(KeyCode.DownArrow))
                {
                    pm.prm.player.Action(TouchInput.SwipeDown);
                }
                if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    pm.prm.player.Action(TouchInput.SwipeLeft);
                }
                if (Input.GetKeyDown(KeyCode.Space))
                {
                    pm.prm.player.Action(TouchInput.Tap); // get item
                }
            }
        }

        // is a UI button under the pointer
        private bool IsUITouched()
        {
            // Raycasts all UI at the pointer through the current EventSystem and returns true on
            // the first hit that has a Button component on its own object. Hits on a button's
            // parent or child objects don't count, and no hits give false.
            PointerEventData ped = new PointerEventData(EventSystem.current);
            ped.position = Input.mousePosition;
            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(ped, results);

            for (int i = 0; i < results.Count; i++)
            {
                if (results[i].gameObject.GetComponent<Button>() != null)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
