/*
 * Sizes an InfiniteScroll to hold max items and hides the items outside 0 to max-1.
 * OnPostSetupItems registers OnUpdateItem and sets the width once, so SetMax must run before it
 * for the width to match.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(InfiniteScroll))]
public class StageObjectControllerInfinite
    : UIBehaviour
    , IInfiniteScrollSetup {
    [SerializeField, Range(1, 999)]
    int max = 30;

    public void SetMax(int max_count) {
        this.max = max_count;
    }

    public void OnPostSetupItems() {
        var infiniteScroll = GetComponent<InfiniteScroll>();
        infiniteScroll.onUpdateItem.AddListener(OnUpdateItem);

        GetComponentInParent<ScrollRect>().movementType = ScrollRect.MovementType.Elastic;
        var rt = GetComponent<RectTransform>();
        var sizeDelta = rt.sizeDelta;
        // Example: an itemScale of 100 with max 30 gives a width of 3000.
        sizeDelta.x = infiniteScroll.itemScale * max;
        rt.sizeDelta = sizeDelta;
    }

    public void OnUpdateItem(int itemCount, GameObject obj) {
        // Negative indices and indices at or past max are hidden.
        if (itemCount < 0 || itemCount >= max) {
            obj.SetActive(false);
        }else{
            obj.SetActive(true);
        }
    }
}
