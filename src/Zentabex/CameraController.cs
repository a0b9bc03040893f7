/*
 * Drives a top-down camera rig that follows a target on the x-z plane and keeps two cameras, main
 * and fx, at matching orthographic sizes. Each physics step, FixedUpdate eases the rig toward the
 * target, nudges it in the held direction and clamps it to the bounds set by SetCameraBounds.
 * UnfocusCameraToPlayer takes over for a timed pan by switching isCutScene and clamp. Zoom, Shake
 * and the hold and release helpers run as coroutines that change the camera size or the main
 * camera's local offset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zentabex
{
    public class CameraController : MonoBehaviour
    {
        protected PlayManager pm;

        public Camera mainCamera;
        public Camera fxCamera;

        public Transform target;
        public float smoothing = 5f;

        public Vector2 minBoundary;
        public Vector2 maxBoundary;

        public float basicCameraSize;
        private bool isCameraZooming;

        Transform camTransform;
        Vector3 camOriginalPosition;

        public bool clamp;
        public bool isCutScene;

        public Coroutine zoomCoroutine;
        
        private void Awake()
        {
            // Needs an object tagged PlayManager in the scene; both cameras start at
            // basicCameraSize so their views line up.
            pm = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();
            camTransform = mainCamera.transform;
            camOriginalPosition = camTransform.localPosition;
            mainCamera.orthographicSize = basicCameraSize;
            fxCamera.orthographicSize = basicCameraSize;

            clamp = true;
        }

        private void FixedUpdate()
        {
            if(target != null)
            {
                if(!isCutScene)
                {
                    Vector3 originTarget = target.position;

                    // While pm.im reports a hold, the aim point is pushed half a unit in the held
                    // direction: Up and Down move along z, Right and Left along x.
                    if (pm.im.isHolding)
                    {
                        if (pm.im.direction == Direction.Up)
                        {
                            originTarget += new Vector3(0f, 0f, 0.5f);
                        }

                        else if (pm.im.direction == Direction.Right)
                        {
                            originTarget += new Vector3(0.5f, 0, 0f);
                        }

                        else if (pm.im.direction == Direction.Down)
                        {
                            originTarget += new Vector3(0f, 0f, -0.5f);
                        }

                        else if (pm.im.direction == Direction.Left)
                        {
                            originTarget += new Vector3(-0.5f, 0, 0f);
                        }
                    }

                    // Eases by a fixed fraction of the remaining distance per step rather than
                    // moving at a constant speed. With smoothing 5 and a 0.02 s fixed step, t is
                    // 0.1, so each step covers a tenth of the gap; y is then forced to 0, keeping
                    // the rig on the ground plane.
                    Vector3 desireTarget = Vector3.Lerp(transform.position, originTarget, smoothing * Time.fixedDeltaTime);

                    // Boundaries are in world units, and minBoundary.y and maxBoundary.y bound the
                    // z axis, not y.
                    if (clamp)
                    {
                        transform.position = new Vector3(
                            Mathf.Clamp(desireTarget.x, minBoundary.x, maxBoundary.x),
                            0,
                            Mathf.Clamp(desireTarget.z, minBoundary.y, maxBoundary.y)
                            );
                    }
                    else
                    {
                        transform.position = new Vector3(
                            desireTarget.x,
                            0,
                            desireTarget.z
                            );
                    }
                }
            }
        }

        public void SetTarget(Transform _target)
        {
            target = _target;
        }

        //현재 스테이지 맵의 전체 크기를 인자로 카메라의 경계를 지정해주는 메소드
        public void SetCameraBounds(Map map)
        {
            // The margins are fixed: for a 10 by 40 map the rig may move over x 1 to 8 and z 14 to
            // 27.
            minBoundary = new Vector2(1f, 14f);
            maxBoundary = new Vector2(map.width - 2, map.height - 13);
        }

        public void SetCameraBounds(int minBlockX, int maxBlockX, int minBlockY, int maxBlockY)
        {
            minBoundary = new Vector2(minBlockX, minBlockY);
            maxBoundary = new Vector2(maxBlockX, maxBlockY);
        }

        public void SetCameraPosition(Vector3 position)
        {
            transform.position = position;
        }

        public void SetCameraPosition(MapNode grid)
        {
            SetCameraPosition(pm.mm.GetPositionFromMapNode(grid));
        }

        public void Zoom(float endCameraSize, float duration)
        {
            // A running zoom is stopped first, and the new one starts from whatever size the old
            // one reached, so an interrupted zoom continues without a jump.
            if (isCameraZooming)
            {
                StopCoroutine(zoomCoroutine);
            }

            zoomCoroutine = StartCoroutine(ZoomCo(endCameraSize, duration));
        }

        IEnumerator ZoomCo(float endCameraSize, float duration)
        {
            float startCameraSize = mainCamera.orthographicSize;
            isCameraZooming = true;

            float percent = 0f;

            while (percent < 1)
            {
                // percent grows by deltaTime/duration, so a duration of 0.1 at 60 fps finishes in
                // about six frames, and a zero duration divides to infinity and completes in one
                // frame. Lerp clamps percent, so the last frame lands exactly on endCameraSize.
                percent += Time.deltaTime * (1 / duration);

                mainCamera.orthographicSize = Mathf.Lerp(startCameraSize, endCameraSize, percent);
                fxCamera.orthographicSize = mainCamera.orthographicSize;

                yield return null;
            }

            isCameraZooming = false;
        }

        public void Shake(float shakeAmount, float duration)
        {
            StartCoroutine(ShakeCo(shakeAmount, duration));
        }

        IEnumerator ShakeCo(float shakeAmount, float duration)
        {
            float percent = 0f;

            while(percent < 1)
            {
                percent += Time.deltaTime * (1 / duration);
                // Each frame picks a fresh random offset of up to shakeAmount on every axis around
                // the rest position captured in Awake, so overlapping shakes all return to it.
                camTransform.localPosition = camOriginalPosition + UnityEngine.Random.insideUnitSphere * shakeAmount;

                yield return null;
            }

            // Restores the rest position after the last random offset.
            camTransform.localPosition = camOriginalPosition;
        }

        public void ContinueGame()
        {
            UnfocusCameraToPlayer();
        }

        public void GameOver()
        {
            // Returns to the normal size over one second, undoing any hold zoom.
            Zoom(basicCameraSize, 1f);
        }

        public void UnfocusCameraToPlayer()
        {
            StartCoroutine(UnfocusCameraToPlayerCo());
        }

        IEnumerator UnfocusCameraToPlayerCo()
        {
            // Setting isCutScene stops FixedUpdate from following, and clamp is cleared; both are
            // restored only when the one-second pan ends.
            clamp = false;
            isCutScene = true;

            float duration = 1f;

            Vector3 currentCameraPosition = transform.position;

            // The destination is the target clamped to the same bounds FixedUpdate uses. It is
            // taken once at the start, so a target that moves during the pan is not tracked until
            // following resumes.
            Vector3 targetCameraPosition = new Vector3(
                Mathf.Clamp(target.position.x, minBoundary.x, maxBoundary.x), 
                0, 
                Mathf.Clamp(target.position.z, minBoundary.y, maxBoundary.y));

            float percent = 0f;

            while (percent < 1f)
            {
                percent += Time.deltaTime * (1 / duration);
                transform.position = Vector3.Lerp(currentCameraPosition, targetCameraPosition, percent);

                yield return null;
            }

            isCutScene = false;
            clamp = true;
        }

        public void HoldZoomIn()
        {
            // With basicCameraSize 5, a hold zooms to 4 in 0.1 s and ReleaseZoomOut returns to 5
            // at the same speed; because both go through Zoom, either call cancels the other.
            Zoom(basicCameraSize - 1f, 0.1f);
        }

        public void ReleaseZoomOut()
        {
            Zoom(basicCameraSize, 0.1f);
        }
    }

}
