/*
 * Typewriter-style text display: ShowTexts loads the pages, Update reveals the current page at
 * CharactersPerSecond, and ForceAdvance either finishes the page or moves to the next one.
 * ShowNextPage reports each new page index, and AllPagesShown fires once the index passes the last
 * page.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Game.Utils.Infrastructure
{
    public class TextConsoleSimulator : MonoBehaviour
    {
        public TextMeshProUGUI TextComponent;
        public float CharactersPerSecond = 40f;

        private List<string> pages = new List<string>();
        /// <summary>
        /// -1 means no page is active; NextPage increments before reading, so the first page shown
        /// is index 0.
        /// </summary>
        private int pageIndex = -1;
        private float visibleCharacters;

        public event Action AllPagesShown;
        public event Action<int> ShowNextPage;

        private string CurrentPage
        {
            get { return pageIndex >= 0 && pageIndex < pages.Count ? pages[pageIndex] : null; }
        }

        private bool IsTyping
        {
            get { return CurrentPage != null && visibleCharacters < CurrentPage.Length; }
        }

        public void ShowTexts(List<string> texts)
        {
            // Copying the list keeps later changes to the caller's list from affecting the pages
            // being shown.
            pages = new List<string>(texts);
            pageIndex = -1;
            NextPage();
        }

        public void ForceAdvance()
        {
            if (CurrentPage == null) return;

            if (IsTyping)
            {
                visibleCharacters = CurrentPage.Length;
                Refresh();
            }
            else
            {
                NextPage();
            }
        }

        private void NextPage()
        {
            pageIndex++;
            visibleCharacters = 0;

            if (CurrentPage == null)
            {
                // An empty list given to ShowTexts reaches this point at once and raises
                // AllPagesShown without showing any page.
                pages.Clear();
                if (AllPagesShown != null) AllPagesShown();
                return;
            }

            Refresh();
            if (ShowNextPage != null) ShowNextPage(pageIndex);
        }

        private void Update()
        {
            if (!IsTyping) return;

            // At 40 characters per second and a 0.02 s frame, each Update adds 0.8; the int cast
            // in Refresh shows only whole characters, so a character appears every second frame.
            visibleCharacters = Mathf.Min(CurrentPage.Length, visibleCharacters + CharactersPerSecond * Time.deltaTime);
            Refresh();
        }

        private void Refresh()
        {
            if (TextComponent != null)
            {
                TextComponent.text = CurrentPage.Substring(0, (int)visibleCharacters);
            }
        }
    }
}
