/*
 * Moves the car along a road that is built one piece at a time. A move shows the spinner for three
 * seconds, then hides it, drives the car left, right or straight depending on whether the current
 * piece is a fork, and asks RoadFactory what comes next. It then appends a straight piece or a
 * fork to the current end and waits two more seconds before running the callback. isMoving blocks
 * any new move until that whole sequence ends. isFork and turnRight are static, so all instances
 * share them and they keep their values across scene reloads.
 */
namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    using Instructions;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class NavigationManager : MonoBehaviour
    {

        [Header("Scene References")]
        public RoadFactory Roads;
        public RoadPart CurrentPart;
        public RoadFork CurrentFork;
        public Transform RoadParent;
        public FollowCamera Cam;
        public CarControl Car;
        public GameSpinner Spinner;

        [Header("Project References")]
        public RoadPart[] RoadParts;
        public RoadFork Fork;
        public static bool isFork;
        public static bool turnRight;
        private bool isMoving;

        /// <summary>
        /// The piece the next one attaches to: the current straight piece if there is one,
        /// otherwise the fork branch that turnRight selects.
        /// </summary>
        public RoadPart CurrentEndPart
        {
            get
            {
                if (CurrentPart != null)
                {
                    return CurrentPart;
                }
                if (CurrentFork != null)
                {
                    return turnRight ? CurrentFork.Right : CurrentFork.Left;
                }

                return null;
            }
        }

        public bool IsFork { get { return isFork; } }

        private RoadPart RandomPart
        {
            get
            {
                // The int overload of Random.Range excludes its maximum, so any entry can be
                // picked.
                return RoadParts[UnityEngine.Random.Range(0, RoadParts.Length)];
            }
        }

        public void SelectLeft()
        {
            if (isMoving) return;
            turnRight = false;
            MoveToNextPart();
        }

        public void SelectRight()
        {
            if (isMoving) return;
            turnRight = true;
            MoveToNextPart();
        }

        public void MoveToNextPart(Action callback = null)
        {
            if (isMoving) return;

            StartCoroutine(MoveToNextPartRoutine(callback));
        }

        public void MoveToNextPart(CharacterData player, Action callback, bool goRight)
        {
            if (isMoving) return;
            // If a move is already running, the method returns first and turnRight and the car's
            // player stay as they were.
            turnRight = goRight;
            Car.SetNextPlayer(player);
            MoveToNextPart(callback);
        }

        private IEnumerator MoveToNextPartRoutine(Action callback)
        {
            isMoving = true;

            Cam.IsTracking = false;
            DriveCar(false);
            Spinner.Show();

            yield return new WaitForSeconds(3f);

            Spinner.Hide();
            Cam.IsTracking = true;
            // Driving happens before SpawnNextPiece, so it follows the current piece's isFork and
            // turnRight; the new piece affects only the next move.
            DriveCar();
            SpawnNextPiece();


            yield return new WaitForSeconds(2f);

            if (callback != null)
            {
                callback();
            }
            isMoving = false;
        }

        private void DriveCar(bool moveCam = true)
        {
            if (isFork)
            {
                Car.Drive(turnRight ? DriveDirection.Right : DriveDirection.Left, moveCam);
            }
            else
            {
                Car.Drive(DriveDirection.Straight, moveCam);
            }
        }

        private void SpawnNextPiece()
        {
            if (CurrentFork != null)
            {
                // The old pieces are destroyed after two seconds, so they still exist when the
                // spawn methods read CurrentEndPart just below.
                Destroy(CurrentFork.gameObject, 2f);
            }
            if (CurrentPart != null)
            {
                Destroy(CurrentPart.gameObject, 2f);
            }

            Roads.NextRoad();

            // Both spawn paths attach to CurrentEndPart, which uses turnRight to pick the branch
            // when the old piece was a fork.
            if (Roads.IsStraight)
            {
                SpawnStraight();
            }
            else
            {
                SpawnFork(turnRight);
            }
        }

        private void SpawnFork(bool right)
        {
            var newFork = Instantiate(Fork);
            newFork.transform.SetParent(RoadParent);
            newFork.AppendTo(CurrentEndPart);

            this.CurrentPart = null;
            this.CurrentFork = newFork;
            NavigationManager.isFork = true;
        }

        private void SpawnStraight()
        {
            var newStraight = Instantiate(RandomPart);
            newStraight.transform.SetParent(RoadParent);
            newStraight.AppendTo(CurrentEndPart);

            this.CurrentPart = newStraight;
            this.CurrentFork = null;
            NavigationManager.isFork = false;
        }
    }
}
