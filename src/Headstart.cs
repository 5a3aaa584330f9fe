/*
 * Lifts the player with an eagle for a head start, then drops them onto the level. CarryPlayer
 * tweens the MoveEvent object to a target x ahead of the player, and this object trails it each
 * fixed step with a speed floor and a climb toward TargetHeight. Near the target it picks a spawn
 * point, clears that chunk's obstacles, and stops flying once the remaining flight time matches
 * the fall time. It then arcs the player down to the spawn point while the camera's lower bound is
 * loosened, and FlyForSeconds flies the eagle off and parks it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Headstart : MonoBehaviour
{
    public float TargetHeight;
    public float Distance;

    public iTweenEvent	MoveEvent;
    public float		MinSpeed;

    public float		PlayerFallSpeed;

    public TrailRenderer	TrailRenderer;

    /// <summary>
    /// IntroSequence parents the player to this object before yielding on this coroutine, so during
    /// the flight phase moving the eagle carries the player.
    /// </summary>
    public IEnumerator CarryPlayer()
    {
        MoveEvent.transform.localPosition = Vector3.zero;

        // The target is an absolute x: a player at x 10 with Distance 750 gives 760, which is
        // written into the tween's "x" value.
        float targetDistance = PresidentPlayer.Instance.transform.position.x + Distance;

        MoveEvent.Values["x"] = targetDistance;
        MoveEvent.Play();

        // dropPoint is searched for until one is found, and the loop only breaks once it is
        // non-null, so the fall phase below always has one.
        Transform dropPoint = null;
        float timeToFall = 0.0f;

        TrailRenderer.enabled = true;
        // wait for target movement, or for super slow movement
        while (true)
        {
            Vector3 movePoint = MoveEvent.transform.position;
            movePoint.y = transform.position.y;

            // how fast would moving to the move point go
            float speed = (movePoint.x - transform.position.x) / Time.fixedDeltaTime;

            // The speed floor and drop logic only apply once the eagle passes x 400, unless
            // Distance itself is under 400; the head-start distances of 750 and 1500 set by
            // IntroSequence take the first case.
            if (transform.position.x > 400.0f || Distance < 400.0f)
            {
                // main condition is if we're going REALLY slowly
                if (speed < MinSpeed)
                {
                    // speed up
                    movePoint.x = transform.position.x + MinSpeed * Time.fixedDeltaTime;

                    // if we're close to the target, and we haven't already found a dropPoint, try to find one.
                    if (targetDistance - transform.position.x < 50.0f)
                    {
                        if (dropPoint == null)
                        {
                            dropPoint = FindSpawnPointAndDestroyObstacles();

                            if (dropPoint != null)
                            {
                                // Seconds to descend: an eagle at y 20, a spawn point at y 5 and a
                                // PlayerFallSpeed of 10 give 1.5.
                                timeToFall = (transform.position.y - dropPoint.position.y) / PlayerFallSpeed;
                            }
                        }

                        if (dropPoint != null)
                        {
                            // With MinSpeed 20 and timeToFall 1.5, the loop ends once the spawn
                            // point is 30 units or less ahead.
                            float timeToTarget = (dropPoint.position.x - transform.position.x) / MinSpeed;

				            // if the amount of time we'd get to the target is almost up, let's break out.
                            if (timeToTarget <= timeToFall)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            // if we're below the target height
            if (movePoint.y < TargetHeight)
            {
                // Climbs a fixed share of the remaining gap each step, so it eases in: a gap of 10
                // with a 0.02 s step rises 0.3. Nothing pulls the eagle down if it is above
                // TargetHeight.
                float toTarget = TargetHeight - movePoint.y;
                movePoint.y += toTarget * Time.fixedDeltaTime * 1.5f;
            }

            // finally update position as long as we move forward
            if (movePoint.x > transform.position.x)
            {
                // Backward or zero steps are dropped, and the camera only follows forward, never
                // back.
                transform.position = movePoint;

                if (movePoint.x > Camera.main.transform.position.x)
                {
                    Camera.main.transform.position =
                        new Vector3(movePoint.x,
                            Camera.main.transform.position.y,
                            Camera.main.transform.position.z);
                }
            }

            yield return new WaitForFixedUpdate();
        }

        // fall down!
        RunnerCameraController cameraController = Camera.main.GetComponent<RunnerCameraController>();

        // Saved so the camera's lower limit can be restored after the fall.
        float oldCameraMinY = cameraController.Min.y;

        // set min to half height off screen
        cameraController.Min.y = cameraController.transform.position.y - cameraController.camera.orthographicSize;

        cameraController.SetCurrentPosition(cameraController.transform.position);
        cameraController.enabled = true;

        float t = 0.0f;
        Vector3 startPlayerPosition = PresidentPlayer.Instance.transform.position;

        PresidentPlayer.Instance.Animator.CurrentAnimState = PresidentAnimator.CharAnimState.jumpDown;
        iTween.RotateTo(PresidentPlayer.Instance.gameObject, iTween.Hash("x", 0, "y", 0, "z", 0, "time", timeToFall, "easetype", iTween.EaseType.easeOutQuad));

        // The player follows a slerp from their start to the spawn point over timeToFall while the
        // eagle keeps moving at MinSpeed. If timeToFall is zero or less, this loop is skipped.
        while (t < timeToFall)
        {
            Vector3 eaglePosition = transform.position;
            eaglePosition.x += MinSpeed * Time.fixedDeltaTime;
            transform.position = eaglePosition;

            Vector3 newPlayerPosition = Vector3.Slerp(startPlayerPosition, dropPoint.position, t / timeToFall);

            // Velocity is this step's displacement divided by the fixed step.
            PresidentPlayer.Instance.Velocity = (newPlayerPosition - PresidentPlayer.Instance.transform.position) / Time.fixedDeltaTime;
            PresidentPlayer.Instance.transform.position = newPlayerPosition;

            t += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        cameraController.Min.y = oldCameraMinY;

        // After the fall, the player's rotation is reset and z is forced to 0. FlyForSeconds is
        // started without being awaited, so CarryPlayer ends here.
        PresidentPlayer.Instance.ResetRotation();
	Vector3 playerPosition = PresidentPlayer.Instance.transform.position;
	playerPosition.z = 0.0f;
	PresidentPlayer.Instance.transform.position = playerPosition;

        StartCoroutine(FlyForSeconds(5.0f));
    }

    /// <summary>
    /// Moves the eagle on at MinSpeed for the given seconds of fixed steps, then hides its trail
    /// and parks it at x -100.
    /// </summary>
    IEnumerator FlyForSeconds(float seconds)
    {
        while (seconds > 0.0f)
        {
            Vector3 eaglePosition = transform.position;
            eaglePosition.x += MinSpeed * Time.fixedDeltaTime;
            transform.position = eaglePosition;

            seconds -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        TrailRenderer.enabled = false;
        transform.position = new Vector3(-100.0f, 0.0f, 0.0f);
    }

    // returns the thingy to put president at
    Transform FindSpawnPointAndDestroyObstacles()
    {
        // Takes the first chunk, in CurrentChunks order, whose "PlayerSpawnPoint" child lies ahead
        // of the eagle. It destroys every Obstacle beneath that chunk and returns the point, or
        // null if no chunk qualifies.
        List<LevelChunk> chunks = DistanceLevelGenerator.LevelGenInstance.CurrentChunks;

        for (int i = 0; i < chunks.Count; ++i)
        {
            Transform startPoint = chunks[i].transform.FindChild("PlayerSpawnPoint");

            if (startPoint != null)
            {
                if (startPoint.transform.position.x > transform.position.x)
                {
                    Obstacle[] obstacles = chunks[i].GetComponentsInChildren<Obstacle>();

                    foreach (Obstacle o in obstacles)
                    {
                        GameObject toDestroy = o.gameObject;

                        // Climbs from each Obstacle component to the nearest object, itself or an
                        // ancestor, whose name starts with "Obstacle", and destroys that whole
                        // object.
                        while (!toDestroy.name.StartsWith("Obstacle"))
                        {
                            toDestroy = toDestroy.transform.parent.gameObject;
                        }

                        Destroy(toDestroy);
                    }

                    return startPoint;
                }
            }
        }

        return null;
    }
}
