using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // The "game" scene: the scene manager with its screens, dialogs, menu and header, and what the
    // saved scene gives the fields the engine's scene filler leaves alone.
    public static partial class Scenes
    {
        // The screens of this scene and the ScreenType each one answers to (the casino's are elsewhere).
        private static readonly (ScreenManager.ScreenType Type, Type Class)[] GameScreens =
        {
            (ScreenManager.ScreenType.Games, typeof(GamesScreen)),
            (ScreenManager.ScreenType.Inventory, typeof(InventoryScreen)),
            (ScreenManager.ScreenType.Market, typeof(MarketScreen)),
            (ScreenManager.ScreenType.Upgrades, typeof(UpgradesScreen)),
            (ScreenManager.ScreenType.Quests, typeof(QuestsScreen)),
            (ScreenManager.ScreenType.Settings, typeof(SettingsScreen)),
            (ScreenManager.ScreenType.Ads, typeof(AdsScreen)),
            (ScreenManager.ScreenType.Clicker, typeof(ClickerScreen)),
            (ScreenManager.ScreenType.Gamblimg, typeof(GamblingScreen)),
            (ScreenManager.ScreenType.Achievements, typeof(AchievementsScreen)),
            (ScreenManager.ScreenType.Shop, typeof(ShopDialog)),
            (ScreenManager.ScreenType.SkinJackpot, typeof(SkinsJackpotScreen)),
            (ScreenManager.ScreenType.CaseBattle, typeof(CaseBattleScreen)),
        };

        // The bottom bar: the screens reached from the menu, in ScreenType order.
        private static readonly ScreenManager.ScreenType[] MenuTypes =
        {
            ScreenManager.ScreenType.Games, ScreenManager.ScreenType.Inventory, ScreenManager.ScreenType.Market,
            ScreenManager.ScreenType.Upgrades, ScreenManager.ScreenType.Quests, ScreenManager.ScreenType.Settings,
            ScreenManager.ScreenType.Ads, ScreenManager.ScreenType.Gamblimg, ScreenManager.ScreenType.Achievements,
        };

        // The dialogs DialogManager opens in this scene, as its Trigger methods cast them.
        private static readonly (Dialog.Type Type, Type Class)[] GameDialogs =
        {
            (Dialog.Type.CaseOpen, typeof(CaseOpenDialog)),
            (Dialog.Type.CaseOpenResult, typeof(CaseOpenResultDialog)),
            (Dialog.Type.InventoryFilter, typeof(InventoryFilterDialog)),
            (Dialog.Type.InfoDialog, typeof(InfoDialog)),
            (Dialog.Type.Rank, typeof(RankDialog)),
            (Dialog.Type.NewCase, typeof(NewCaseDialog)),
            (Dialog.Type.CaseDetail, typeof(CaseDetailDialog)),
            (Dialog.Type.BuyDialog, typeof(BuyWeaponDialog)),
            (Dialog.Type.OfflineIncome, typeof(OfflineIncomeDialog)),
            (Dialog.Type.Rate, typeof(RateDialog)),
            (Dialog.Type.PinChallenge, typeof(PinChallengeDialog)),
            (Dialog.Type.JackpotSelect, typeof(JackpotSelectDialog)),
            (Dialog.Type.MultipleNewItem, typeof(MultipleNewItemsDialog)),
            (Dialog.Type.DailyReward, typeof(DailyRewardDialog)),
            (Dialog.Type.MoveItems, typeof(MoveItemsDialog)),
            (Dialog.Type.Profile, typeof(ProfileDialog)),
            (Dialog.Type.GRPD, typeof(GDPRDialog)),
            (Dialog.Type.CaseOpenNew, typeof(CaseOpenResultNew)),
            (Dialog.Type.ApplyStickers, typeof(ApplyStickersDialog)),
            (Dialog.Type.PinChallItem, typeof(PinChallengeItemDialog)),
        };

        // ResourcesManager's sprite arrays, sized as the game scene's code indexes them.
        private static readonly (string Field, int Count)[] GameSprites =
        {
            ("sprBigButtons", 5), ("sprMarketBG", 2), ("sprWeaponRarity", 7), ("sprWeaponRarityBot", 7),
            ("sprUpgrades", 6), ("sprQuestFeature", 2), ("sprBaseButtons", 3), ("sprCasinoButtonBg", 2),
            ("sprCasinoImagesNormal", 5), ("sprCasinoImagesSelected", 5), ("sprQuestBgEffects", 3),
            ("sprCardsBigBg", 7), ("sprCountCaseOpen", 2), ("sprToggleButton", 2), ("sprItemHighlights", 7),
            ("sprDailyGifts", 3), ("sprHeads", 2), ("sprLips", 6), ("sprGlasses", 3), ("sprHairs", 6),
            ("sprTorso", 4), ("sprShopItems", 13),
            ("sprRoulettePopup", 2),
            ("sprMenuButtonsStandard", (int)ScreenManager.ScreenType.CaseBattle + 1),
            ("sprMenuButtonsSelected", (int)ScreenManager.ScreenType.CaseBattle + 1),
        };

        // What a class's scene object holds beyond single references: arrays the code indexes (a
        // second array given as "under" puts each entry under the first array's entry), enums and data.
        private static readonly Dictionary<Type, Action<Component>> GameSetups = new Dictionary<Type, Action<Component>>
        {
            [typeof(ResourcesManager)] = c => Array.ForEach(GameSprites, s => Set(c, s.Field, Sprites(s.Field, s.Count))),
            [typeof(TutorialUI)] = c =>
            {
                Set(c, "canvas", c.gameObject.AddComponent<Canvas>());
                Set(c, "scaler", c.gameObject.AddComponent<CanvasScaler>());
                Set(c, "raycaster", c.gameObject.AddComponent<GraphicRaycaster>());
                // The text bubble holds its text and the button that moves the tutorial on.
                GameObject dialog = (GameObject)Add(c.gameObject, "rectDialog", 1);
                Set(c, "rectDialog", dialog.GetComponent<RectTransform>());
                Set(c, "dialogText", Add(dialog, "dialogText", 1, typeof(TmProFontSetter)));
                Set(c, "dialogButton", Add(dialog, "dialogButton", 1, Parts(typeof(Button))));
            },
            [typeof(GamesScreen)] = c => Each(Arr(c, "items", 3), (item, i) =>
            {
                Set(item, "type", (GamesItem.Type)i);
                item.gameObject.AddComponent<Button>().onClick.AddListener(((GamesItem)item).OnButtonClicked);
            }),
            [typeof(ClickerScreen)] = c =>
            {
                // The money to tap is a button.
                Button money = (Button)Add(c.gameObject, "moneyImg", 1, Parts(typeof(Button)));
                money.onClick.AddListener(((ClickerScreen)c).OnClickMoney);
                Set(c, "moneyImg", money.GetComponent<RectTransform>());
            },
            [typeof(InventoryScreen)] = c =>
            {
                Set(c, "skinsScreen", CanvasChild(c.gameObject, typeof(SkinsSubScreen), typeof(GraphicRaycaster)));
                Set(c, "casesScreen", CanvasChild(c.gameObject, typeof(CasesSubScreen), typeof(GraphicRaycaster)));
                Set(c, "tradeUpScreen", CanvasChild(c.gameObject, typeof(TradeupSubScreen), typeof(GraphicRaycaster)));
            },
            [typeof(SideMenuRollText)] = c =>
            {
                // Row 0 is all skins, rows 1 to 5 the five categories, 6 the cases and 7 trade-up.
                Arr(c, "texts", 8, Arr(c, "buttons", 8));
                Set(c, "types", Enumerable.Range(0, 8).Select(i => i >= 1 && i <= 5 ? SideMenuRollText.Type.Sub : SideMenuRollText.Type.Big).ToArray());
                // Each row is a button of the inventory.
                InventoryScreen inventory = c.GetComponentInParent<InventoryScreen>();
                Each((Array)FieldOf(c, "buttons").GetValue(c), (row, i) => row.gameObject.AddComponent<Button>().onClick.AddListener(() => inventory.OnSideMenuBtnClicked(i)));
            },
            [typeof(CasesSubScreen)] = c => Cells(c, typeof(CaseItemUI)),
            [typeof(CaseItemUI)] = c => c.gameObject.AddComponent<Button>().onClick.AddListener(((CaseItemUI)c).OnClicked),
            [typeof(MarketItemUI)] = c => ((Button)Add(c.gameObject, "Button", 1, Parts(typeof(Button)))).onClick.AddListener(((MarketItemUI)c).OnButtonClicked),
            [typeof(SkinsSubScreen)] = c => Cells(c, typeof(WeaponItemUI)),
            [typeof(TradeupSubScreen)] = c => Cells(c, typeof(WeaponItemUI)),
            [typeof(ApplyStickersDialog)] = c => Cells(c, typeof(WeaponItemUI)),
            [typeof(JackpotSelectDialog)] = c => Cells(c, typeof(WeaponItemUI)),
            [typeof(PinChallengeItemDialog)] = c => Cells(c, typeof(WeaponItemUI)),
            [typeof(InventoryToggleButtons)] = c => Arr(c, "texts", 6, Arr(c, "buttons", 6)),
            [typeof(InventoryButtonGroup)] = c => Arr(c, "texts", 3, Arr(c, "imgButtons", 3)),
            [typeof(WeaponItemUI)] = c => Arr(c, "imgStickers", 4),
            [typeof(MarketScreen)] = c =>
            {
                // Tabs 0 to 5 are the CaseType values Case to Offer; the offer panel is saved hidden.
                SideMenu(c, 6);
                ChipOfferUI offer = (ChipOfferUI)Add(c.gameObject, "chipOffer", 1, typeof(ChipOfferUI));
                offer.gameObject.SetActive(false);
                Set(c, "chipOffer", offer);
            },
            [typeof(CountControlsText)] = c =>
            {
                Arr(c, "texts", 3, Arr(c, "buttons", 3));
                Set(c, "values", new[] { 1, 5, 10 });
            },
            [typeof(UpgradesScreen)] = c => SideMenu(c, 4),
            [typeof(MainMenuButton)] = c =>
            {
                // The lucky wheel's menu button carries the wheel icon that spins now and then.
                if (((MainMenuButton)c).Type == ScreenManager.ScreenType.Ads)
                {
                    Add(c.gameObject, "wheelIcon", 1, typeof(WheelIconAnimator));
                }
            },
            [typeof(QuestsScreen)] = c => Each(Arr(c, "items", 3), (item, i) => Set(item, "slot", i + 1)), // slots are 1-based
            [typeof(SettingsScreen)] = c =>
            {
                // Tabs: 0 settings, 1 profile, 2 cloud save, 3 rate, 4 promo code, 5 languages.
                SideMenu(c, 6);
                Group(c, "goSettins", "imgSounds", "imgPowerSaver", "imgNotifications", "textCredits", "imgButtonLogin", "textUserID",
                    "goRestorePurchases", "goBtnNotifications", "goBtnGPGS", "textBtnGPGS", "textBtnAds");
                Set(c, "settings", Resources.Load<GameSettings>("game_settings"));
            },
            [typeof(GamblingScreen)] = c => Each(Arr(c, "items", 3), (item, i) =>
            {
                Set(item, "type", (CasinoItemUI.Type)i);
                if ((CasinoItemUI.Type)i == CasinoItemUI.Type.Casino)
                {
                    Arr(item, "btnsSmallImages", 3, Arr(item, "btnsSmall", 3));
                }
            }),
            [typeof(AchievementsScreen)] = c => SideMenu(c, 3),
            [typeof(ChallengeItemUI)] = c =>
            {
                // The button's label and the lock's text show and hide with them.
                Group(c, "goBtnOpen", "textBtnOpen");
                Group(c, "goLock", "textLock");
            },
            [typeof(ShopDialog)] = c => SideMenu(c, 4),
            [typeof(SkinsJackpotScreen)] = c =>
            {
                Arr(c, "textsPriceRange", 4, Arr(c, "imgsPriceRange", 4));
                Arr(c, "textsItemType", 3, Arr(c, "imgsItemType", 3));
            },
            [typeof(GamblingSideMenu)] = c => Arr(c, "textsPlayers", 10, Arr(c, "contentPlayers", 10)),
            [typeof(CaseBattleRoll)] = c =>
            {
                Arr(c, "caseRolls", 2);
                Arr(c, "playerUIs", 2);
            },
            [typeof(BuyWeaponDialog)] = c => Arr(c, "items", 5),
            [typeof(CaseDetailDialog)] = c => Arr(c, "navigationKeys", 2),
            // The popup's first header is the weapon one: the code rewrites it only when the kind changes.
            [typeof(PriceDetailPopup)] = c => Set(c, "textPanelHeader", With((TMPro.TextMeshProUGUI)Add(c.gameObject, "textPanelHeader", 1, typeof(TMPro.TextMeshProUGUI)), "m_text", "wear\nFN\nMW\nFT\nWW\nBS")),
            [typeof(CaseOpenResultDialog)] = c =>
            {
                Arr(c, "imgStickers", 4);
                Arr(c, "textStickersPlus", 4);
            },
            [typeof(CaseOpenDialog)] = c =>
            {
                // The roll button.
                Button roll = (Button)Add(c.gameObject, "imgButton", 1, Parts(typeof(Button)));
                roll.onClick.AddListener(((CaseOpenDialog)c).OnRollClicked);
                Set(c, "imgButton", roll.GetComponent<Image>());
            },
            [typeof(CaseOpenCountControl)] = c => Arr(c, "textNumbers", 5, Arr(c, "imgBg", 5)),
            [typeof(InventoryFilterDialog)] = c =>
            {
                Group(c, "goRename", "inputName");
                Arr(c, "imgsSorting", 3);
                Arr(c, "imgsShowOnly", 4);
                Arr(c, "imgsRarity", 8);
            },
            [typeof(MoveItemsDialog)] = c => Arr(c, "textsCategories", 5, Arr(c, "goCategories", 5)),
            [typeof(PinChallengeDialog)] = c => Arr(c, "rewardsUI", 3), // one slot per reward kind
            [typeof(FlappyResultDialog)] = c => Group(c, "goMoney", "textButtonVideo"),
            [typeof(GameResultDialog)] = c => Group(c, "goVideo", "textVideo"),
            [typeof(Bomb)] = c => Arr(c, "buttons", 10), // the keys 0 to 9
            [typeof(TimerBar)] = c => Arr(c, "imgs", 10),
            [typeof(DailyRewardUI)] = c =>
            {
                // The claim label sits on the claim button and hides with it.
                Button claim = (Button)Add(c.gameObject, "btnClaim", 1, typeof(Image), typeof(Button));
                Set(c, "btnClaim", claim);
                Set(c, "textClaim", Add(claim.gameObject, "textClaim", 1, typeof(TmProFontSetter)));
            },
            [typeof(RankDialog)] = c => Set(c, "rectProgressXP", ((Image)Add(c.gameObject, "rectProgressXP", 1, typeof(Image))).rectTransform),
            [typeof(ProfileDialog)] = c =>
            {
                // The edit and stats windows, each holding what the code shows in it.
                GameObject edit = Group(c, "goWindowEdit", "inputPlayerName", "textHair", "btnMale", "btnMaleText", "btnFemale", "btnFemaleText",
                    "textTorso", "textLips", "textGlasses", "textColorTitle", "goVideoIcon", "textTitle");
                Arr(c, "imgColors", 8, Group(c, "goColors"));
                Arr(c, "textColorSelectBtns", 4, Arr(c, "imgColorSelectBtns", 4, edit));
                ScrollContent(c, Group(c, "goWindowStats", "textStatsTitle"));
            },
        };

        private static GameObject templates;

        private static IEnumerable<GameObject> Game()
        {
            IEnumerable<GameObject> roots = SceneOf(typeof(GameSceneManager), GameScreens, GameDialogs, MenuTypes, typeof(ClicksTextController));
            Set(UnityEngine.Object.FindObjectOfType<TutorialManager>(), "tutorials", Tutorials());
            return roots;
        }

        // A scene of screens: its scene manager with the screen manager, menu and tutorials, the
        // header, the screens, the dialogs, the menu's buttons and then the other objects given.
        private static IEnumerable<GameObject> SceneOf(Type managerClass, (ScreenManager.ScreenType Type, Type Class)[] screens,
            (Dialog.Type Type, Type Class)[] dialogList, ScreenManager.ScreenType[] menuTypes, params Type[] others)
        {
            GameObject canvas = new GameObject("Canvas");
            templates = new GameObject("[templates]");
            templates.SetActive(false);
            Component manager = Child(canvas, managerClass.Name, managerClass, typeof(ScreenManager), typeof(MainMenuController), typeof(TutorialManager)).GetComponent(managerClass);
            Set(manager, "mainCanvas", canvas.AddComponent<Canvas>());
            Set(manager, "mainCanvasScaler", canvas.AddComponent<CanvasScaler>());
            Set(manager, "mainGraphicsRaycaster", canvas.AddComponent<GraphicRaycaster>());
            foreach (Type header in new[] { typeof(ResourcesManager), typeof(RankController), typeof(MoneyController), typeof(CoinsController) })
            {
                Child(canvas, header.Name, header);
            }
            Set(manager.GetComponent<ScreenManager>(), "screens", screens
                .Select(s => With(CanvasChild(canvas, s.Class), "scrType", s.Type)).Cast<BaseScreen>().ToArray());
            DialogManager dialogs = (DialogManager)CanvasChild(canvas, typeof(DialogManager));
            Set(dialogs, "dialogs", dialogList.Select(d => With(CanvasChild(dialogs.gameObject, d.Class), "currType", d.Type)).Cast<Dialog>().ToArray());
            MainMenuController menu = manager.GetComponent<MainMenuController>();
            Set(menu, "buttons", menuTypes.Select(type =>
            {
                GameObject go = Child(menu.gameObject, "Menu" + type, typeof(MainMenuButton), typeof(Button));
                MainMenuButton button = With(go.GetComponent<MainMenuButton>(), "type", type);
                go.GetComponent<Button>().onClick.AddListener(() => menu.OnButtonPressed(button));
                return button;
            }).ToArray());
            Array.ForEach(others, other => Child(canvas, other.Name, other));
            Furnish(canvas);
            return new[] { canvas, templates };
        }

        // The tutorials MainMenuController starts in this scene: each opens with a dialog the player taps
        // away; the clicker's then points at the clicker in Games and has its money tapped five times;
        // the case-open one has the first case in the Market bought (step 1), goes to Inventory › Cases,
        // opens the case from its cell (step 5) and rolls it in the dialog (step 6).
        private static List<Tutorial> Tutorials()
        {
            T Find<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();
            object Field(Component c, string field) => FieldOf(c, field).GetValue(c);
            GameObject Menu(ScreenManager.ScreenType type) => ((MainMenuButton[])Field(Find<MainMenuController>(), "buttons")).First(b => b.Type == type).gameObject;
            List<Tutorial> tutorials = new[] { TutorialManager.TutorialType.Clicker, TutorialManager.TutorialType.Upgrades, TutorialManager.TutorialType.Inventory, TutorialManager.TutorialType.CaseOpen }
                .Select(type => new Tutorial { type = type, steps = new List<TutorialStep> { Say("Tutorial." + type) } }).ToList();
            tutorials[0].steps.Add(Click(((GamesItem[])Field(Find<GamesScreen>(), "items"))[0].gameObject));
            tutorials[0].steps.Add(new TutorialStep
            {
                type = TutorialStep.Type.Multiclick,
                multiclickData = new TutorialMultiClickData { targetObject = ((RectTransform)Field(Find<ClickerScreen>(), "moneyImg")).gameObject, targetClickCount = 4 },
            });
            LoopVerticalScrollRect cases = (LoopVerticalScrollRect)Field(Find<CasesSubScreen>(), "scroll");
            cases.content = ((GameObject)Add(cases.gameObject, "content", 1)).GetComponent<RectTransform>();
            tutorials[3].steps.AddRange(new[]
            {
                Click(((RectTransform)Field(Find<MarketScreen>(), "contentParent")).gameObject, TutorialStep.Type.Custom),
                Say("Tutorial.CaseOpen.Open"),
                Click(Menu(ScreenManager.ScreenType.Inventory)),
                Click(((Image[])Field(Find<SideMenuRollText>(), "buttons"))[6].gameObject),
                Click(cases.content.gameObject, TutorialStep.Type.Custom),
                Click(((Image)Field(Find<CaseOpenDialog>(), "imgButton")).gameObject, TutorialStep.Type.Custom),
            });
            return tutorials;
        }

        private static TutorialStep Click(GameObject target, TutorialStep.Type type = TutorialStep.Type.Click)
        {
            return new TutorialStep { type = type, arrowData = new TutorialArrowData { targetObject = target } };
        }

        private static TutorialStep Say(string textKey)
        {
            return new TutorialStep { type = TutorialStep.Type.Dialog, dialogData = new TutorialDialogData { textKey = textKey, size = new Vector2(800, 300) } };
        }

        // ---- furnishing: the scene objects' own parts ----

        // Gives every object under root what its saved scene holds: the class's setup (arrays,
        // enums, data), and for each still-null reference to a game class that the table did not
        // place as a scene object, an object of its own (a template for prefab fields), so that two
        // labels never share one text. References to the placed scene objects, other engine
        // components and art are left to the engine's scene filler.
        private static void Furnish(GameObject root)
        {
            List<Component> placed = UnityEngine.Object.FindObjectsOfType<Component>().Where(c => !(c is Transform) && RootOf(c) == root).ToList();
            pending = new Queue<(Component, int)>(placed.Select(c => (c, 0)));
            while (pending.Count > 0)
            {
                (Component c, int depth) = pending.Dequeue();
                if (GameSetups.TryGetValue(c.GetType(), out Action<Component> setup))
                {
                    setup(c);
                }
                if (c.GetType().Assembly == typeof(GameSceneManager).Assembly)
                {
                    ScrollContent(c, c.gameObject);
                }
                for (Type t = c.GetType(); t != null && t.Assembly == typeof(GameSceneManager).Assembly; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        Type type = f.FieldType;
                        bool own = typeof(MonoBehaviour).IsAssignableFrom(type) && type.Assembly == t.Assembly && !type.IsAbstract
                            && !placed.Any(p => type.IsInstanceOfType(p)) && depth < 8;
                        if ((own || type == typeof(Button)) && IsSerialized(f) && f.GetValue(c) == null)
                        {
                            bool prefab = f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
                            f.SetValue(c, Add(prefab ? templates : c.gameObject, f.Name, depth + 1, Parts(type)));
                        }
                    }
                }
            }
            pending = null;
        }

        // Components made while furnishing, with their depth (a guard against endless nesting).
        private static Queue<(Component, int)> pending;

        // A button is drawn by an Image on its own object (its target graphic).
        private static Type[] Parts(Type type)
        {
            return type == typeof(Button) ? new[] { typeof(Image), type } : new[] { type };
        }

        // A list's content object sits inside its scroll view, which is what the code hides.
        private static void ScrollContent(Component c, GameObject parent)
        {
            FieldInfo[] fields = c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => IsSerialized(f) && f.GetValue(c) == null).ToArray();
            FieldInfo scroll = fields.FirstOrDefault(f => f.FieldType == typeof(ScrollRect));
            FieldInfo content = fields.FirstOrDefault(f => f.FieldType == typeof(RectTransform) && f.Name.IndexOf("content", StringComparison.OrdinalIgnoreCase) >= 0);
            if (scroll != null && content != null)
            {
                ScrollRect view = (ScrollRect)Add(parent, scroll.Name, 1, typeof(ScrollRect));
                view.content = ((GameObject)Add(view.gameObject, content.Name, 1)).GetComponent<RectTransform>();
                scroll.SetValue(c, view);
                content.SetValue(c, view.content);
            }
        }

        // A new child with the components (a bare object when none), queued to be furnished; returns
        // the last component, or the object.
        private static object Add(GameObject parent, string name, int depth, params Type[] types)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            Component last = null;
            foreach (Type type in types.Where(type => type != typeof(GameObject)))
            {
                last = go.AddComponent(type);
                pending?.Enqueue((last, depth));
            }
            return (object)last ?? go;
        }

        private static Component CanvasChild(GameObject parent, Type type, params Type[] canvas)
        {
            Type[] siblings = canvas.Length > 0 ? canvas : new[] { typeof(CanvasScaler), typeof(GraphicRaycaster) };
            return (Component)Add(parent, type.Name, 0, new[] { typeof(Canvas) }.Concat(siblings).Append(type).ToArray());
        }

        // An array field of new children, under the object "under" or each under the matching
        // entry of the array "under" when given.
        private static Array Arr(Component c, string field, int count, object under = null)
        {
            FieldInfo f = FieldOf(c, field);
            Type type = f.FieldType.GetElementType();
            Array array = Array.CreateInstance(type, count);
            for (int i = 0; i < count; i++)
            {
                object parent = under is Array entries ? entries.GetValue(i) : under;
                GameObject go = parent as GameObject ?? (parent as Component)?.gameObject ?? c.gameObject;
                array.SetValue(Add(go, field + i, 1, type), i);
            }
            f.SetValue(c, array);
            return array;
        }

        // A panel the code shows and hides, holding the objects of the named fields.
        private static GameObject Group(Component c, string panel, params string[] fields)
        {
            GameObject go = (GameObject)Add(c.gameObject, panel, 1);
            Set(c, panel, go);
            foreach (string field in fields)
            {
                Set(c, field, Add(go, field, 1, Parts(FieldOf(c, field).FieldType)));
            }
            return go;
        }

        private static void Each(Array array, Action<Component, int> action)
        {
            for (int i = 0; i < array.Length; i++)
            {
                action((Component)array.GetValue(i), i);
            }
        }

        // A side menu of n rows, each label on its row.
        private static void SideMenu(Component c, int rows)
        {
            SideMenuText menu = (SideMenuText)Add(c.gameObject, "sideMenu", 1, typeof(SideMenuText));
            Arr(menu, "texts", rows, Arr(menu, "buttons", rows));
            Set(c, "sideMenu", menu);
        }

        // A recycled list whose cells are copies of a template holding the cell class.
        private static void Cells(Component c, Type cell)
        {
            LoopVerticalScrollRect scroll = (LoopVerticalScrollRect)Add(c.gameObject, "scroll", 1, typeof(LoopVerticalScrollRect));
            scroll.prefab = ((Component)Add(templates, cell.Name, 1, cell)).gameObject;
            Set(c, "scroll", scroll);
        }

        private static T With<T>(T target, string field, object value)
        {
            FieldOf(target, field).SetValue(target, value);
            return target;
        }

        private static FieldInfo FieldOf(object target, string field)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (info != null)
                {
                    return info;
                }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        private static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        private static GameObject RootOf(Component c)
        {
            Transform t = c.transform;
            while (t.parent != null)
            {
                t = t.parent;
            }
            return t.gameObject;
        }
    }
}
