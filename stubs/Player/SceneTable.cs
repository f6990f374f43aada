// Stands in for Unity's player: the scene table, a builder per scene that makes the objects the scene's code uses.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
	public static class SceneTable
	{
		// Roots found by name, with their component, besides "Script".
		static readonly (string, Type) Top = ("Topmenu", typeof(TopMenu));

		// scene, driving class, more components on Script, more roots.
		static readonly (string Scene, Type Script, Type[] More, (string Name, Type Component)[] Roots)[] Scenes =
		{
			("00_Boot", typeof(Boot), null, new[] { ("PlayerController", typeof(PlayerController)), ("TutorialObject", typeof(Tutorial)) }),
			("00_Boot2nd", typeof(Boot), null, null),
			("00_ReplyFlagErrPage", typeof(ReplyFlagErrPage), null, null),
			("15_Opening", typeof(Opening), null, null),
			("01_11_MakingMovieCountry", typeof(MakingMovieCountry), null, null),
			("01_21_MakingCountry", typeof(MakingCountry), null, null),
			("01_31_MakingMovieCharacter", typeof(MakingMovieCharacter), null, null),
			("01_12_MakingMovieCharacter2", typeof(MakingMovieCharacter2), null, null),
			("01_41_MakingCharacter", typeof(MakingCharacter), null, null),
			("01_51_MakingMovieFinish", typeof(MakingMovieFinish), null, null),
			("01_61_Invite", typeof(Invite), null, null),
			("16_Tutorial", typeof(Tutorial_16), null, new[] { Top }),
			("16_TutorialAfterLoading", typeof(TutorialAfterLoading), null, null),
			("03_Home", typeof(Home), null, new[] { Top }),
			("03_Ranking", typeof(Ranking), null, new[] { Top }),
			("03_ItemMenu", typeof(ItemMenu), null, new[] { Top }),
			("04_Quest", typeof(Quest), null, new[] { Top }),
			("05_Synthesis2", typeof(Synthesis2), null, new[] { Top }),
			("05_SynthesisMovie", typeof(SynthesisMovie), null, null),
			("05_SynthesisResult2", typeof(SynthesisResult2), null, null),
			("06_Arena", typeof(Arena), null, new[] { Top }),
			("06_InArena", typeof(InArena), null, new[] { Top }),
			("06_InArenaGrandprix", typeof(InArena), null, new[] { Top }),
			("07_Shop", typeof(Shop), null, new[] { Top }),
			("07_ShopItem", typeof(ShopItem), null, new[] { Top }),
			("07_ShopGem", typeof(ShopGem), new[] { typeof(KpController) }, new[] { ("KPPlugin", typeof(KPPluginController)), Top }),
			("07_Gacha2", typeof(Gacha2), null, new[] { Top }),
			("07_GachaResult", typeof(GachaResult), null, null),
			("08_Friend", typeof(Friend), null, new[] { Top }),
			("10_Option", typeof(Option), null, new[] { Top }),
			("13_Battle", typeof(Battle), new[] { typeof(BattleLogic), typeof(BattleSkill), typeof(BattleMovie) }, null),
			("20_EventQuestEntry", typeof(EventQuestEntry), null, new[] { Top }),
			("20_DailyEventQuest", typeof(DailyEventQuest), null, new[] { Top }),
			("20_WeeklyEventQuest", typeof(WeeklyEventQuest), null, new[] { Top }),
			("20_EventQuestRanking", typeof(EventQuestRanking), null, new[] { Top }),
		};

		// Fields that name another object of the scene: field → object (or object/child).
		static readonly Dictionary<string, string> Links = new Dictionary<string, string>
		{
			{ "TopMenuObject", "Topmenu" }, { "TopMenuScript", "Topmenu" }, { "TopMenuCtl", "Topmenu" },
			{ "MainMenu", "MainMenuObject" }, { "ScriptRoot", "Script" }, { "ScriptMain", "Script" }, { "BlackOut", "BlackOut" },
			{ "pc0N", "Player0" }, { "pc1N", "Player1" }, { "pc2N", "Player2" },
			{ "pc0R", "Player0R" }, { "pc1R", "Player1R" }, { "pc2R", "Player2R" },
			// the tutorials' handles on the top menu's and the main menu's buttons; the menu's event button holds the old equip button's place
			{ "TopMenuButtonMenu", "Topmenu/ButtonMainMenu" }, { "TopMenuButtonMenuOff", "Topmenu/ButtonMainMenuOff" }, { "TopMenuButtonBack", "Topmenu/ButtonBack" },
			{ "MainMenuButtonCancel", "MainMenuObject/ButtonCancel" }, { "MainMenuButtonHome", "MainMenuObject/ButtonHome" },
			{ "MainMenuButtonSynthesis", "MainMenuObject/ButtonSynthesis" }, { "MainMenuButtonShop", "MainMenuObject/ButtonShop" },
			{ "MainMenuButtonArena", "MainMenuObject/ButtonArena" }, { "MainMenuButtonFriend", "MainMenuObject/ButtonFriend" },
			{ "MainMenuButtonEquip", "MainMenuObject/ButtonEvent" }, { "MainMenuButtonOption", "MainMenuObject/ButtonOption" },
			{ "MainMenuButtonHomeOff", "MainMenuObject/ButtonHomeOff" }, { "MainMenuButtonSynthesisOff", "MainMenuObject/ButtonSynthesisOff" },
			{ "MainMenuButtonShopOff", "MainMenuObject/ButtonShopOff" }, { "MainMenuButtonArenaOff", "MainMenuObject/ButtonArenaOff" },
			{ "MainMenuButtonFriendOff", "MainMenuObject/ButtonFriendOff" }, { "MainMenuButtonEquipOff", "MainMenuObject/ButtonEventOff" },
			{ "MainMenuButtonOptionOff", "MainMenuObject/ButtonOptionOff" },
			// Ranking's buttons are the ones its UI animation moves
			{ "BtnYellow", "RakingUiCtrl/BtnYellow" }, { "BtnInfo", "RakingUiCtrl/BtnInfo" },
		};

		// Objects hidden until the code shows them: menus, windows, dialogs, the title.
		static readonly HashSet<string> StartInactive = new HashSet<string> { "MainMenuObject", "WindowTop", "Dialog", "DialogTop", "NewPlayTop", "TitleLogo", "ButtonStart", "BlackOut", "BlackOut2", "QuestDialogTop", "QuestDialogBlackOut", "ItemPurchaseTop", "ItemWindowTop",
			"NoticeWindow", "CodeWindow", "ItemDetail", "ItemDetailCtrl", "ItemDetailTop", "OptionSetting", "HelpTop", "BlackOut1", "ArenaTabButtonOn2" };

		// Objects inside a window that the code opens and closes as a whole: child → window.
		static readonly Dictionary<string, string> Parents = new Dictionary<string, string>
		{
			{ "NewUserButton", "NewPlayTop" }, { "ContinueUserButton", "NewPlayTop" },
		};

		// Array fields the code indexes by number: "Class.field" → elements.
		static readonly Dictionary<string, int> Counts = new Dictionary<string, int>
		{
			{ "Home.FlagContainers", 3 },			// by Player.Country (Const.COUNTRY_*)
			{ "Home.EquipFrontCardObjects", 6 },	// EQUIP_TYPES
			{ "Home.EquipFrontButtonObjects", 6 },
			{ "Home.RankingFlags", 2 },				// rank title flags in Hound_Data_RankTitle.csv: 0, 1
			{ "RankingCell.CellFlags", 2 },
			{ "Ranking.TabsRank", 4 },				// TabsRank[0..3]
			{ "Ranking.TabsRankOn", 4 },
			{ "TutorialColliderController.Colliders", 6 },	// TutorialColliderEnum
			{ "CardDetailController.spriteSkills", 3 },		// skill1..3
			{ "CardDetailController.labelSkills", 3 },
			{ "CardDetailController.labelSkillRanks", 3 },
			{ "CardDetailTabbedDialogController.Tabs", 3 },	// selectedTabIndex 0..2
			{ "CardDetailTabbedDialogController.containerTabs", 3 },
			{ "CardDetailTabbedDialogController.rankupCostLabels", 3 },
			{ "CardDetailTabbedDialogController.rankupButtons", 3 },
			{ "CardDetailTabbedDialogController.rareButtons", 2 },	// RARE_GOLD - 1
			{ "CardDockController.SideBtnCtls", 6 },		// SIDE_BUTTON_CARD_FILTER_PARTS_TBL
			{ "CardDockSubController.CardIcons", 3 },		// CardIcons[0..2]
			{ "Home.UiCameras", 1 },						// the UI cameras BlockClicking turns off
		};

		// NGUI buttons as the scenes' data wires them: component → "button object (a path under it):handler".
		// A handler that takes a GameObject is given the button.
		static readonly Dictionary<Type, string[]> Buttons = new Dictionary<Type, string[]>
		{
			{ typeof(Home), new[] { "EquipArrowLeft:OnClickEquipArrowLeft", "EquipArrowRight:OnClickEquipArrowRight", "EquipPlayerClick:OnClickEquipCharacter" } },
			{ typeof(HomeBonusController), new[] { "ButtonClose:OnCloseButton" } },
			{ typeof(Synthesis2), new[] { "BaseNoCardIcon:OnBaseClick", "BaseCardIcon:OnBaseClick", "MaterialNoCardIcon:OnMaterialClick",
				"MaterialCardIcon:OnMaterialClick", "CenterButton:OnCenterButtonClick" } },
			// the side buttons in SIDE_BUTTON_CARD_FILTER_PARTS_TBL order; two rows of three icons
			{ typeof(CardDockController), new[] { "FilterTab:OnFilterTabClick", "UiLblCount:OnCountClick",
				"SideBtnCtls0:OnClickFilterWeaponClick", "SideBtnCtls1:OnClickFilterHelmetClick", "SideBtnCtls2:OnClickFilterArmorClick",
				"SideBtnCtls3:OnClickFilterShieldClick", "SideBtnCtls4:OnClickFilterMaskClick", "SideBtnCtls5:OnClickFilterAcceClick",
				"WrapContent/Row0/CardIcons0:OnCardClick", "WrapContent/Row0/CardIcons1:OnCardClick", "WrapContent/Row0/CardIcons2:OnCardClick",
				"WrapContent/Row1/CardIcons0:OnCardClick", "WrapContent/Row1/CardIcons1:OnCardClick", "WrapContent/Row1/CardIcons2:OnCardClick" } },
			{ typeof(CardDetailController), new[] { "executeButtonCollider:OnClickExecute", "sellButtonCollider:OnClickSell", "labelName:OnClickName",
				"ContainerSkillInfo:OnClickSkillInfo", "spriteSkills0:OnClickSkill1", "spriteSkills1:OnClickSkill2", "spriteSkills2:OnClickSkill3" } },
			{ typeof(CardDetailTabbedDialogController), new[] { "Tabs0:OnClickTab1", "Tabs1:OnClickTab2", "Tabs2:OnClickTab3", "okButton:OnClickOK",
				"Cancel:OnClickCancel", "rankupButtons0:OnClickUp1", "rankupButtons1:OnClickUp10", "rankupButtons2:OnClickUpMax",
				"rareButtons0:OnClickAllSellSilver", "rareButtons1:OnClickAllSellGold",
				"animationPopupObject/PopupDecide:OnPopupDecideClick", "animationPopupObject/PopupCancel:OnPopupCancelClick" } },
		};

		// Toggles that take taps while they show "off" (IsAlwaysCollider): "Class.button".
		static readonly HashSet<string> AlwaysCollider = new HashSet<string> { "CardDetailTabbedDialogController.rareButtons0", "CardDetailTabbedDialogController.rareButtons1" };

		// Labels whose text the code reads as a template, the value going in at the '/': "Class.field" → text.
		static readonly Dictionary<string, string> Templates = new Dictionary<string, string> { { "InArena.ArenaBonusTextObject", "/" } };

		// Dialogs that take taps while the code turns its UI cameras off: their buttons are on a
		// layer of their own, which a UI camera that the code never names sees.
		static readonly Type[] Dialogs = { typeof(CardDetailTabbedDialogController) };
		const int DialogLayer = 8;

		static int Count(FieldInfo f)
		{
			int n;
			return Counts.TryGetValue(f.DeclaringType.Name + "." + f.Name, out n) ? n : 0;
		}

		public static void Register()
		{
			EngineHost.ArrayLength = Count;
			foreach (var s in Scenes)
			{
				var row = s;
				EngineHost.RegisterScene(row.Scene, () => Build(row.Script, row.More, row.Roots));
			}
		}

		// Makes the roots inactive, adds their components, links and fills the fields, then wakes them (Script first).
		static void Build(Type script, Type[] more, (string Name, Type Component)[] roots)
		{
			var made = new Dictionary<string, GameObject>();
			var parts = new List<(GameObject Go, Type[] Types)>();
			parts.Add((Root("Script", made), Join(script, more)));
			foreach (var root in roots ?? new (string, Type)[0])
				parts.Add((Root(root.Name, made), new[] { root.Component }));
			var comps = new List<Component>();
			foreach (var part in parts)
				foreach (Type t in part.Types) comps.Add(part.Go.AddComponent(t));
			foreach (Component c in comps)
			{
				Link(c, made);
				EngineHost.FillSerializedFields(c, Count);
				foreach (var t in Templates)
				{
					string[] p = t.Key.Split('.');
					if (p[0] == c.GetType().Name) ((GameObject)c.GetType().GetField(p[1]).GetValue(c)).GetComponent<TextMesh>().text = t.Value;
				}
				foreach (Transform child in c.transform)
					if (!made.ContainsKey(child.name)) made[child.name] = child.gameObject;
			}
			foreach (var p in Parents)
				if (made.ContainsKey(p.Key) && made.ContainsKey(p.Value)) made[p.Key].transform.parent = made[p.Value].transform;
			foreach (string name in StartInactive)
				if (made.TryGetValue(name, out GameObject go) && go.transform.parent != null) go.SetActive(false);
			// A name that two roots both have (BlackOut2 of Script and of Topmenu) is hidden in each.
			foreach (Component c in comps)
				foreach (Transform child in c.transform)
					if (StartInactive.Contains(child.name)) child.gameObject.SetActive(false);
			foreach (var part in parts) part.Go.SetActive(true);
			bool dialog = false;
			foreach (var part in parts) dialog |= WireTree(part.Go.transform);
			if (dialog) EngineHost.NewPlaceholder("DialogCamera").AddComponent<UICamera>().eventReceiverMask = 1 << DialogLayer;
		}

		// Wires the buttons of every component in the tree; true when one is a dialog.
		static bool WireTree(Transform t)
		{
			bool dialog = false;
			foreach (MonoBehaviour mb in t.gameObject.GetComponents<MonoBehaviour>()) dialog |= Wire(mb);
			foreach (Transform child in t) dialog |= WireTree(child);
			return dialog;
		}

		// Gives c's buttons (placeholders under c's object) a UIButton whose onClick runs the handler; true when c is a dialog.
		public static bool Wire(Component c)
		{
			string[] buttons;
			if (!Buttons.TryGetValue(c.GetType(), out buttons)) return false;
			bool dialog = Array.IndexOf(Dialogs, c.GetType()) >= 0;
			foreach (string spec in buttons)
			{
				string[] p = spec.Split(':');
				GameObject button = c.transform.Find(p[0]).gameObject;
				var del = new EventDelegate((MonoBehaviour)c, p[1]);
				if (del.parameters.Length == 1) del.parameters[0].obj = button;
				button.GetComponent<UIButton>().onClick.Add(del);
				if (dialog) button.layer = DialogLayer;
				if (AlwaysCollider.Contains(c.GetType().Name + "." + p[0])) button.GetComponent<ButtonTriggerController>().IsAlwaysCollider = true;
			}
			return dialog;
		}

		static GameObject Root(string name, Dictionary<string, GameObject> made)
		{
			GameObject go = EngineHost.NewPlaceholder(name);
			go.SetActive(false);
			return made[name] = go;
		}

		static Type[] Join(Type first, Type[] more)
		{
			var list = new List<Type> { first };
			if (more != null) list.AddRange(more);
			return list.ToArray();
		}

		// Points the linked fields at their objects, made as children of c's object when the scene has none yet.
		static void Link(Component c, Dictionary<string, GameObject> made)
		{
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					string target;
					if (!Links.TryGetValue(f.Name, out target) || f.GetValue(c) != null) continue;
					string[] path = target.Split('/');
					GameObject go;
					if (!made.TryGetValue(path[0], out go))
					{
						go = EngineHost.NewPlaceholder(path[0]);
						go.transform.parent = c.transform;
						made[path[0]] = go;
					}
					// "object/child": the child that the object's own component takes for its field of that name.
					if (path.Length > 1) go = go.transform.Find(path[1]).gameObject;
					if (f.FieldType == typeof(GameObject)) f.SetValue(c, go);
					else if (typeof(Component).IsAssignableFrom(f.FieldType)) f.SetValue(c, go.GetComponent(f.FieldType));
				}
		}
	}
}
