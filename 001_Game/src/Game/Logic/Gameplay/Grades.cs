/*
 * Three time thresholds in seconds, with every percentage measured against the first. The
 * remaining share is 1 minus seconds divided by FirstGrade, clamped to the 0 to 1 range.
 */
using UnityEngine;

namespace Game.Logic.Gameplay
{
    public class Grades
    {
        public Grades(int firstGrade, int secondGrade, int thirdGrade)
        {
            FirstGrade = firstGrade;
            SecondGrade = secondGrade;
            ThirdGrade = thirdGrade;
        }

        public int FirstGrade { get; private set; }
        public int SecondGrade { get; private set; }
        public int ThirdGrade { get; private set; }

        public float FirstStarPercentage()
        {
            return RemainingAt(FirstGrade);
        }

        public float SecondStarPercentage()
        {
            return RemainingAt(SecondGrade);
        }

        public float ThirdStarPercentage()
        {
            return RemainingAt(ThirdGrade);
        }

        public float CalculateRemainingPorcentage(float elapsedSeconds)
        {
            return RemainingAt(elapsedSeconds);
        }

        private float RemainingAt(float seconds)
        {
            // Example: with FirstGrade 100, 40 seconds gives 0.6 and a ThirdGrade of 20 gives 0.8,
            // while FirstStarPercentage is always 0. A non-positive FirstGrade gives 0 everywhere.
            return FirstGrade <= 0 ? 0f : Mathf.Clamp01(1f - seconds / FirstGrade);
        }
    }
}
