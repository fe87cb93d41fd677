/*
 * Credits popup that builds a list from four localized texts in Awake, scrolls it once after the
 * popup has shown, and closes at the end. Each spawned row adds its minimum height plus the layout
 * spacing to totalSize. That total becomes the container's height and the scroll distance.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using LorvaTor;
using UI;
using App;
using I2.Loc;

namespace UI {
    public class Credits : BasePopupScene {
        public const string SCENE = "Credits";

        [Header("Layout")]
        public ScrollRect scrollRect;
        public RectTransform scrollContainer;

        [Header("Prefabs")]
        public LayoutElement entryPrefab;
        public LayoutElement titlePrefab;
        public LayoutElement lorvaTorPrefab;
        public LayoutElement lorlelioPrefab;
        public LayoutElement separatorPrefab;

        [Header("Settings")]
        public float duration = 15f;

        private string sweetTeam;
        private string sourExecutive;
        private string extremeThanks;
        private string lorlelio;

        private float totalSize = 0;

        override protected void Awake() {
            base.Awake();

            sweetTeam = Localization.Localize("Credits/sweetTeam");
            sourExecutive = Localization.Localize("Credits/sourExecutive");
            extremeThanks = Localization.Localize("Credits/extremeThanks");
            lorlelio = Localization.Localize("Credits/lorlelio");

            // Templates are hidden so only the clones appear. SpawnElement activates each clone.
            entryPrefab.gameObject.SetActive(false);
            titlePrefab.gameObject.SetActive(false);
            lorvaTorPrefab.gameObject.SetActive(false);
            lorlelioPrefab.gameObject.SetActive(false);

            SpawnElements(sweetTeam, lorvaTorPrefab, true);
            SpawnElements(sourExecutive, null, true);
            SpawnElements(extremeThanks, null, true);
            SpawnElements(lorlelio, lorlelioPrefab, false);

            scrollContainer.sizeDelta = new Vector2(scrollContainer.sizeDelta.x, totalSize);
            // Kept inactive until the show animation completes.
            scrollContainer.gameObject.SetActive(false);
        }

        override protected void OnShowComplete() {
            // The base call comes first so readyToHide is already set when the tween ends in
            // Close.
            base.OnShowComplete();

            scrollContainer.gameObject.SetActive(true);
            // Starts one popup height below and moves linearly up to the container's height. For a
            // popup 1080 tall and a 2000 list, y goes from -1080 to 2000 over duration seconds.
            scrollContainer.anchoredPosition = Vector2.down * GetComponent<RectTransform>().sizeDelta.y;
            scrollContainer.DOAnchorPos(Vector2.up * scrollContainer.sizeDelta.y, duration, false).SetEase(Ease.Linear).OnComplete(Close);
        }

        private void SpawnElements(string text, LayoutElement logo, bool hasATitle) {
            if(logo != null) SpawnElement(logo);
            // Splits on the two characters backslash and n, not on a newline character, and drops
            // empty pieces.
            string[] split = text.Split(new[] {"\\n"}, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (var entry in split) {
                LayoutElement element = null;
                if(hasATitle)
                    element = SpawnElement(titlePrefab);
                else
                    element = SpawnElement(entryPrefab);

                element.GetComponent<Text>().text = entry;
                // Only the first line of a section uses the title prefab.
                hasATitle = false;
            }

            SpawnElement(separatorPrefab);
        }

        private LayoutElement SpawnElement(LayoutElement prefab) {
            LayoutElement element = Instantiate(prefab.gameObject).GetComponent<LayoutElement>();
            element.transform.SetParent(scrollContainer, true);
            element.gameObject.SetActive(true);
            // For example, a minHeight of 40 with spacing 10 adds 50 per row.
            totalSize += element.minHeight + scrollContainer.GetComponent<VerticalLayoutGroup>().spacing;
            return element;
        }
    }
}
