// Working replacement for the InfiniteScroll list component: on Start it makes its items, lets
// its object's IInfiniteScrollSetup parts set up, then updates each item. Not its author's code.
using UnityEngine;
using UnityEngine.Events;

public interface IInfiniteScrollSetup {
	void OnPostSetupItems();
	void OnUpdateItem(int itemCount, GameObject obj);
}

public class InfiniteScroll : UnityEngine.EventSystems.UIBehaviour {
	public class OnItemUpdate : UnityEvent<int, GameObject> {}

	[SerializeField] RectTransform itemPrototype;
	[SerializeField, Range(0, 30)] int instantiateItemCount = 9;
	public float itemScale = -1;
	public OnItemUpdate onUpdateItem = new OnItemUpdate();

	void Start() {
		var items = new GameObject[instantiateItemCount];
		for (int i = 0; i < instantiateItemCount; i++) {
			items[i] = Instantiate(itemPrototype.gameObject);
			items[i].transform.SetParent(transform, false);
			items[i].transform.localPosition = new Vector3(itemScale * i, 0f, 0f);
		}
		foreach (var setup in GetComponents<IInfiniteScrollSetup>()) setup.OnPostSetupItems();
		for (int i = 0; i < instantiateItemCount; i++) onUpdateItem.Invoke(i, items[i]);
	}
}
