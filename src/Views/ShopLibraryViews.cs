using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ショップと図鑑のシーン. キャラクターパネルはそれ自体がボタン.
/// </summary>
public static partial class Views {

	/// <summary>キャラクターパネル: 絵、お皿、特別なお皿と手(非表示)、番号、名前.</summary>
	static GameObject CharaPanel(string name, Type panelType, string method, params string[] more){
		var root = Make(name, null);
		var panel = root.AddComponent(panelType);
		Wire(root, panel, method);
		Set(panel, "_charaImage", Picture("CharaImage", root));
		Set(panel, "_dishImage", Picture("DishImage", root));
		Set(panel, "_dishSpecialImage", Hidden(Picture("DishSpecialImage", root)));
		Set(panel, "_specialRareHandImage", Hidden(Picture("SpecialRareHandImage", root)));
		foreach(var field in more){
			Set(panel, field, Hidden(Picture(field.TrimStart('_'), root)));
		}
		Set(panel, "_noText", Label("NoText", root));
		Set(panel, "_nameText", Label("NameText", root));
		return root;
	}

	static GameObject Shop(){
		var root = Make("Shop", null);
		var manager = root.AddComponent<ShopSceneManager>();
		Set(manager, "_contents", Make("Contents", root));
		Set(manager, "_charaPrefab", Engine.Prefab(() => CharaPanel("ShopCharaPanel", typeof(ShopCharaPanel), "OnTapBuyConfirm", "_boughtImage")));
		Set(manager, "_stockSpText", Label("SpText", root));
		Set(manager, "_nowCharaList", CharaArt.ToList());
		Button("OnTopButton", root, manager);
		Button("LeftButton", root, manager);
		Button("RightButton", root, manager);

		var popup = Hidden(Make("BuyPopup", root));
		var buy = popup.AddComponent<BuyPopupManager>();
		Set(buy, "_charaImage", Picture("CharaImage", popup));
		Set(buy, "_description", Label("Description", popup));
		Set(buy, "_currentStockSPText", Label("CurrentSpText", popup));
		Set(buy, "_boughtStockSPText", Label("AfterSpText", popup));
		Set(buy, "_needbuySPText", Label("NeedSpText", popup));
		Set(buy, "_buyButtonObject", Button("OnBuyDesideButton", popup, buy, typeof(Image)));
		Set(buy, "_closeButtonObject", Button("OnBuyCancelButton", popup, buy));
		Set(manager, "_buyPopup", popup);
		return root;
	}

	static GameObject Library(){
		var root = Make("Library", null);
		var manager = root.AddComponent<LibrarySceneManager>();
		Set(manager, "_contents", Make("Contents", root));
		Set(manager, "_charaPrefab", Engine.Prefab(() => CharaPanel("LibraryCharaPanel", typeof(LibraryCharaPanel), "OnTapOpenDescription")));
		Set(manager, "_currentStockSPText", Label("SpText", root));
		Set(manager, "_nowCharaList", CharaArt.ToList());
		Button("OnTopButton", root, manager);
		Button("LeftButton", root, manager);
		Button("RightButton", root, manager);

		var popup = Hidden(Make("DescriptionPopup", root));
		var description = popup.AddComponent<LibraryDescriptionPopupManager>();
		var picture = Button("OnTapReaction", popup, description);
		Set(description, "_charaImage", Picture("CharaImage", picture));
		var second = Picture("CharaImage2", picture);
		second.GetComponent<RawImage>().enabled = false;
		Set(description, "_charaImage2", second);
		Set(description, "_numberText", Label("NumberText", popup));
		Set(description, "_nameText", Label("NameText", popup));
		Set(description, "_buyButtonObject", Button("OnUseDesideButton", popup, description));
		Set(description, "_closeButtonObject", Button("OnCloseButton", popup, description));
		Set(description, "_imageCharaList", CharaArt.ToList());
		Set(description, "_imageCharaList2", CharaArt2.ToList());
		Set(manager, "_descriptionPopup", popup);
		return root;
	}
}
