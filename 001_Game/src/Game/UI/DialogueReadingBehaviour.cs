/*
 * Classifies how a player went through a dialogue from the average number of seconds spent per
 * page. StartReadingPage is called once per page and starts the clock only on the first page. Get
 * divides the time elapsed since then by the page count and compares the result with three
 * thresholds.
 */
using Game.Utils.Infrastructure;
using UnityEngine;

namespace Game.UI
{
    public class DialogueReadingBehaviour
    {
        /// <summary>
        /// Each limit is an exclusive upper bound, checked from smallest to largest: under 1 s is
        /// Skip, under 2 s is Skim, under 30 s is Read, and anything longer is Halt.
        /// </summary>
        private const float SKIP_MAX_TIMER = 1f;
        private const float SKIM_MAX_TIMER = 2f;
        private const float READ_MAX_TIMER = 30f;

        private readonly IClock _clock;
        private float _startReadingTime;
        private int _countPages;

        public DialogueReadingBehaviour(IClock clock)
        {
            _clock = clock;
            _countPages = 0;
        }

        public void StartReadingPage()
        {
            // The count is raised before the first-page check, so the first call sees 1 and
            // records the start time; later pages only add to the divisor.
            _countPages++;
            if(IsFirstPage())
            {
                _startReadingTime = _clock.FixedTime();
            }
        }

        public ReadingBehaviour Get()
        {
            if(HasNotRead())
            {
                Debug.LogError("Getting behaviour without reading");
                return ReadingBehaviour.Halt;                
            }

            // Example: the first page starts at 10 s and three pages are read by 14.5 s, so (14.5
            // - 10) / 3 = 1.5 s per page, which is Skim.
            float readingTime = (_clock.FixedTime() - _startReadingTime) / _countPages;
            
            if (readingTime < SKIP_MAX_TIMER) return ReadingBehaviour.Skip;
            if (readingTime < SKIM_MAX_TIMER) return ReadingBehaviour.Skim;
            if (readingTime < READ_MAX_TIMER) return ReadingBehaviour.Read;

            return ReadingBehaviour.Halt; 
        }

        private bool IsFirstPage()
        {
            return _countPages == 1;
        }

        private bool HasNotRead()
        {
            return _countPages == 0;
        }
    }
}
