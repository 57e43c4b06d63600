/*
 * Dialog whose tab buttons, titles and contents are parallel arrays matched by index. Initialize
 * wires each button to its tab and opens tab 0. ShowTab shows only that tab's content and scrolls
 * back to the top.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalraVo.GDPRService
{
    public class MultiTabDialog : BaseDialog
    {
        [Space]
        [SerializeField]
        private Button[] tabButtons = new Button[0];
        [SerializeField]
        private TextMeshProUGUI[] tabTitles = new TextMeshProUGUI[0];
        [SerializeField]
        private TextMeshProUGUI[] tabContents = new TextMeshProUGUI[0];

        public void Initialize()
        {
            for (int i = 0; i < tabButtons.Length; i++)
            {
                // The loop variable is shared by all iterations of a for loop, so each lambda
                // needs its own copy; without it every button would open tab Length.
                int tab = i;
                // Clearing first keeps repeated Initialize calls from stacking listeners;
                // listeners set in the inspector are persistent and unaffected.
                tabButtons[i].onClick.RemoveAllListeners();
                tabButtons[i].onClick.AddListener(() => ShowTab(tab));
            }

            ShowTab(0);
        }

        public void SetContent(int tab, string text)
        {
            // The tab must be a valid index into tabContents, or this throws
            // IndexOutOfRangeException.
            tabContents[tab].text = text;
        }

        public void SetTabTitle(int tab, string text)
        {
            tabTitles[tab].text = text;
        }

        private void ShowTab(int tab)
        {
            for (int i = 0; i < tabContents.Length; i++)
            {
                // Every content other than the chosen one is hidden, so an out-of-range tab hides
                // them all.
                tabContents[i].gameObject.SetActive(i == tab);
            }

            if (scrollRect != null)
            {
                // A normalized position of 1 is the top of the scroll view.
                scrollRect.verticalNormalizedPosition = 1f;
            }
        }
    }
}
