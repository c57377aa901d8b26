/*
 * Builds the game's object tree in code. Build loads the content, creates the Prefabs, Database
 * and Main Camera roots inactive and fills them, then activates the database and camera while
 * Prefabs stays inactive. Prefab templates are registered with Resources under "Prefabs/..."
 * paths, and database containers are filled from the content and registered by name. The UI
 * screens hang under UIRoot, with their fields wired to the labels, buttons and bars they use;
 * buttons hold a listener object and a method name rather than delegates. The order of steps
 * matters: database containers must exist before the map and skill tree look them up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using Assets.Scripts.Animations;
using Assets.Scripts.Behaviour;
using Assets.Scripts.Common;
using Assets.Scripts.Common.Tweens;
using Assets.Scripts.Data;
using Assets.Scripts.Database;
using Assets.Scripts.Enums;
using Assets.Scripts.Interface;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds in code what the game's scene and prefabs hold: just the objects, components and field values the scripts use
    /// </summary>
    public static class Scene
    {
        /// <summary>
        /// Parent of every screen; scaled so 500 UI units make one world unit, e.g. x 650 becomes
        /// 1.3.
        /// </summary>
        public static Transform UIRoot;

        /// <summary>
        /// Set at the start of Build and read by the database, map and skill-tree builders, so
        /// those only work during or after Build.
        /// </summary>
        private static Content _content;

        public static void Build()
        {
            _content = new Content();

            var prefabs = Node("Prefabs", null);
            var database = Node("Database", null);
            var camera = Node("Main Camera", null);

            // All three roots start inactive, so their subtrees are assembled while inactive; only
            // Database and the camera are switched on at the end.
            foreach (var root in new[] { prefabs, database, camera })
            {
                root.SetActive(false);
            }

            BuildPrefabs(prefabs.transform);
            // Database comes before the interfaces because BuildMap and BuildSkillTree map content
            // against, and look up, the registered containers.
            BuildDatabase(database.transform);

            camera.AddComponent<Camera>();
            UIRoot = Node("UI Root", camera.transform).transform;
            UIRoot.localScale = Vector3.one / 500;
            BuildInterfaces(UIRoot);

            // Prefabs is left inactive, so the templates under it stay inactive.
            database.SetActive(true);
            camera.SetActive(true);
        }

        #region Helpers

        /// <summary>
        /// Parents with worldPositionStays false, then sets localPosition, so x and y are relative
        /// to the parent and z is always 0.
        /// </summary>
        private static GameObject Node(string name, Transform parent, float x = 0, float y = 0)
        {
            var node = new GameObject(name);

            if (parent != null)
            {
                node.transform.SetParent(parent, false);
            }

            node.transform.localPosition = new Vector3(x, y);

            return node;
        }

        private static T Add<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component
        {
            return Node(name, parent, x, y).AddComponent<T>();
        }

        private static UILabel Label(string name, Transform parent, float x = 0, float y = 0, string text = null)
        {
            var label = Add<UILabel>(name, parent, x, y);

            label.text = text;

            return label;
        }

        /// <summary>
        /// Every button gets a sprite and a child label, plus the target object and the method name
        /// it is wired to. The label text falls back to the button name when text is null, but
        /// string.Empty keeps it blank, as the potion buttons do.
        /// </summary>
        private static T Button<T>(string name, Transform parent, float x, float y, MonoBehaviour listener = null, string method = null, string text = null) where T : GameButton
        {
            var button = Add<T>(name, parent, x, y);

            button.gameObject.AddComponent<UISprite>();
            button.Listener = listener;
            button.Method = method;
            button.Text = Label("Text", button.transform, 0, 0, text ?? name);

            return button;
        }

        private static GameButton Button(string name, Transform parent, float x, float y, MonoBehaviour listener, string method, string text = null)
        {
            return Button<GameButton>(name, parent, x, y, listener, method, text);
        }

        private static ProgressBar Bar(string name, Transform parent, float x, float y)
        {
            var bar = Add<ProgressBar>(name, parent, x, y);

            bar.Progress = Add<UITexture>("Progress", bar.transform);

            return bar;
        }

        /// <summary>
        /// Names the object after the screen type and stores the new child in the type's public
        /// Panel field by reflection, so T must declare a public field named Panel that takes a
        /// GameObject. Every panel starts inactive.
        /// </summary>
        private static T BuildScreen<T>(Transform parent) where T : Component
        {
            var screen = Add<T>(typeof(T).Name, parent);
            var panel = Node("Panel", screen.transform);

            typeof(T).GetField("Panel").SetValue(screen, panel);
            panel.SetActive(false);

            return screen;
        }

        /// <summary>
        /// The panel of a screen (an interface), null for other components
        /// </summary>
        public static GameObject Panel(Component screen)
        {
            // A screen's Panel field must hold a GameObject, or the cast throws.
            return (GameObject) screen.GetType().GetField("Panel")?.GetValue(screen);
        }

        /// <summary>
        /// Gives the part its own UITexture at the given depth; callers cast the MapleAnimation
        /// result back to the subclass they asked for.
        /// </summary>
        private static MapleAnimation Part<T>(string name, Transform parent, int depth) where T : MapleAnimation
        {
            var part = Add<T>(name, parent);

            part.Texture = part.gameObject.AddComponent<UITexture>();
            part.Texture.depth = depth;

            return part;
        }

        #endregion

        #region Prefabs

        /// <summary>
        /// Templates are built without a parent, then moved under the inactive Prefabs root and
        /// registered, e.g. name "Drop/Coin" becomes "Prefabs/Drop/Coin".
        /// </summary>
        private static void Prefab(Transform prefabs, GameObject prefab, string name)
        {
            prefab.transform.SetParent(prefabs, false);
            Resources.Register("Prefabs/" + name, prefab);
        }

        private static void BuildPrefabs(Transform prefabs)
        {
            Prefab(prefabs, BuildHero<Hero>("Hero", null).gameObject, "Hero");
            Prefab(prefabs, BuildEnemy<Enemy>("Enemy").gameObject, "Enemy");
            Prefab(prefabs, BuildEnemy<EnemyDummy>("EnemyDummy").gameObject, "EnemyDummy");

            var bagItem = Node("BagItem", null);
            var bagItemButton = Add<BagItemButton>("Button", bagItem.transform);

            bagItemButton.Icon = bagItemButton.gameObject.AddComponent<UITexture>();
            Prefab(prefabs, bagItem, "BagItem");

            Prefab(prefabs, Node("MapPath", null).AddComponent<UISprite>().gameObject, "MapPath");

            // Built with no listener or method, so its label shows the name "SkillUseButton".
            var skillUseButton = Button<SkillUseButton>("SkillUseButton", null, 0, 0);

            skillUseButton.gameObject.AddComponent<UITexture>();
            Prefab(prefabs, skillUseButton.gameObject, "SkillUseButton");

            foreach (var name in new[] { "Cell", "Circle", "Line" })
            {
                Prefab(prefabs, Node(name, null).AddComponent<UISprite>().gameObject, "Pentagram/" + name);
            }

            // Coin uses DropCoinButton; the four item drops below share DropItemButton.
            Prefab(prefabs, Drop<DropCoinButton>("Coin"), "Drop/Coin");

            foreach (var name in new[] { "Weapon", "Armor", "Ring", "Potion" })
            {
                Prefab(prefabs, Drop<DropItemButton>(name), "Drop/" + name);
            }

            foreach (var name in new[] { "Hit", "Restore", "Exp", "Coin", "Drop", "Comment" })
            {
                // Each popup moves its Text child, not itself: the TweenPosition sits on the label
                // and ends 60 units up.
                var popup = Add<Popup>(name, null);

                popup.Text = Label("Text", popup.transform);
                popup.TweenPosition = popup.Text.gameObject.AddComponent<TweenPosition>();
                popup.TweenPosition.to = new Vector3(0, 60);
                Prefab(prefabs, popup.gameObject, "Popups/" + name);
            }

            var effect = Part<MapleAnimationEffect>("MapleAnimationEffect", null, 0);

            Prefab(prefabs, effect.gameObject, "Effects/MapleAnimationEffect");

            var complexEffect = Add<MapleComplexEffect>("MapleComplexEffect", null);

            // The complex effect holds three separate effect parts as children, Cast, Ball and
            // Hit, each at depth 0.
            complexEffect.Cast = (MapleAnimationEffect) Part<MapleAnimationEffect>("Cast", complexEffect.transform, 0);
            complexEffect.Ball = (MapleAnimationEffect) Part<MapleAnimationEffect>("Ball", complexEffect.transform, 0);
            complexEffect.Hit = (MapleAnimationEffect) Part<MapleAnimationEffect>("Hit", complexEffect.transform, 0);
            Prefab(prefabs, complexEffect.gameObject, "Effects/MapleComplexEffect");

            foreach (var name in new[] { "Freeze", "Damage", "IceDamage" })
            {
                Prefab(prefabs, Add<ParticleSystem>(name, null).gameObject, "Particles/" + name);
            }
        }

        /// <summary>
        /// Shared by the Hero prefab and every HeroDummy on the screens. Parts get depths 9 to 17,
        /// back gloves lowest and front gloves highest; the Parts list has its own order, starting
        /// with body and head, which is not the depth order.
        /// </summary>
        private static T BuildHero<T>(string name, Transform parent, float x = 0, float y = 0) where T : Hero
        {
            var hero = Add<T>(name, parent, x, y);
            var animation = Add<UnitAnimation>("Animation", hero.transform);

            hero.Animation = animation;
            hero.BackGlovesAnimation = Part<MapleAnimation>("BackGloves", animation.transform, 9);
            hero.BodyAnimation = Part<MapleAnimation>("Body", animation.transform, 10);
            // BuildHero sets only the body path; BuildSelectHero sets each dummy's head path.
            hero.BodyAnimation.Path = Hero.BodyPath;
            hero.HeadAnimation = Part<MapleAnimation>("Head", animation.transform, 11);
            hero.BootsAnimation = Part<MapleAnimation>("Boots", animation.transform, 12);
            hero.ArmorAnimation = Part<MapleAnimation>("Armor", animation.transform, 13);
            hero.HelmetAnimation = Part<MapleAnimation>("Helmet", animation.transform, 14);
            hero.WeaponAnimation = Part<MapleAnimation>("Weapon", animation.transform, 15);
            hero.ShieldAnimation = Part<MapleAnimation>("Shield", animation.transform, 16);
            hero.FrontGlovesAnimation = (MapleAnimationFilled) Part<MapleAnimationFilled>("FrontGloves", animation.transform, 17);
            animation.Parts = new List<MapleAnimation>
            {
                hero.BodyAnimation, hero.HeadAnimation, hero.BackGlovesAnimation, hero.BootsAnimation, hero.ArmorAnimation,
                hero.HelmetAnimation, hero.WeaponAnimation, hero.ShieldAnimation, hero.FrontGlovesAnimation
            };
            // Health bar sits at y 115 and energy at 110, both relative to the hero.
            hero.HealthBar = Bar("HealthBar", hero.transform, 0, 115);
            hero.EnergyBar = Bar("EnergyBar", hero.transform, 0, 110);

            return hero;
        }

        /// <summary>
        /// Enemies have one body part and a separate Swing part, both at depth 0; Swing starts
        /// inactive.
        /// </summary>
        private static T BuildEnemy<T>(string name) where T : Enemy
        {
            var enemy = Add<T>(name, null);
            var animation = Add<UnitAnimation>("Animation", enemy.transform);

            enemy.Animation = animation;
            animation.Parts = new List<MapleAnimation> { Part<MapleAnimation>("Body", animation.transform, 0) };
            animation.SwingAnimation = Part<MapleAnimation>("Swing", animation.transform, 0);
            animation.SwingAnimation.gameObject.SetActive(false);
            enemy.HealthBar = Bar("HealthBar", enemy.transform, 0, 0);
            enemy.LevelText = Label("Level", enemy.transform, -40, 110);

            return enemy;
        }

        /// <summary>
        /// A drop is a 60 by 60 collider with a rigidbody and three tweens: scale to 1.5 times,
        /// move 60 up, fade to alpha 0.
        /// </summary>
        private static GameObject Drop<T>(string name) where T : DropButtonBase
        {
            var drop = Node(name, null);

            drop.AddComponent<UITexture>();
            drop.AddComponent<Collider2D>().size = new Vector2(60, 60);
            drop.AddComponent<Rigidbody2D>();
            drop.AddComponent<T>();
            drop.AddComponent<TweenScale>().to = 1.5f * Vector3.one;
            drop.AddComponent<TweenPosition>().to = new Vector3(0, 60);
            drop.AddComponent<TweenAlpha>().to = 0;

            // Every tween lasts 0.5 seconds and starts disabled, so none runs until something
            // enables it.
            foreach (var tween in drop.GetComponents<UITweener>())
            {
                tween.duration = 0.5f;
                tween.enabled = false;
            }

            return drop;
        }

        #endregion

        #region Database

        /// <summary>
        /// Order matters: Fill runs before Register in Containers, so an entry can only name
        /// containers registered earlier, under an earlier key or earlier in the same array.
        /// </summary>
        private static void BuildDatabase(Transform database)
        {
            Containers<ItemParamsContainer>(Add<Items>("Items", database), "Items");
            Containers<EnemyParamsContainer>(Add<Enemies>("Enemies", database), "Enemies");
            Containers<SkillParamsContainer>(Add<Skills>("Skills", database), "Skills");
            Containers<AnimationParamsContainer>(Add<HumanAnimations>("HumanAnimations", database), "HumanAnimations");
            // GloveFill is one list mapped into the component rather than one container per entry.
            Add<FillSettingsForGloves>("FillSettingsForGloves", database).Fill = _content.Map<List<AnimationFill>>(_content.Root.GetProperty("GloveFill"));
            // Shops gets no content here; shop data is mapped per map button in BuildMap.
            Add<Shops>("Shops", database);
        }

        /// <summary>
        /// One container a content entry, named as the entry, that other data refers to by its name
        /// </summary>
        private static void Containers<T>(Component database, string key) where T : Component
        {
            foreach (var json in _content[key])
            {
                // Each entry must have a name property, which names the new object and so forms
                // the second half of its registry key.
                var container = Add<T>(json.GetProperty("name").GetString(), database.transform);

                _content.Fill(container, json);
                _content.Register(container);
            }
        }

        #endregion

        #region Interfaces

        private static void BuildInterfaces(Transform root)
        {
            var navigator = Add<Navigator>("Navigator", root);

            // The blackout panel is a 1600 by 1000 texture with a disabled fade tween, starting
            // inactive.
            navigator.Blackout = Add<Blackout>("Blackout", navigator.transform);
            navigator.Blackout.Panel = Node("Panel", navigator.Blackout.transform);
            navigator.Blackout.Panel.AddComponent<UITexture>().SetDimensions(1600, 1000);
            navigator.Blackout.Panel.AddComponent<TweenAlpha>().enabled = false;
            navigator.Blackout.Panel.SetActive(false);

            var audio = Add<AudioPlayer>("AudioPlayer", root);

            audio.EffectsSource = Add<AudioSource>("Effects", audio.transform);
            audio.MusicSource = Add<AudioSource>("Music", audio.transform);

            // Every AudioClip field is loaded by its own name, e.g. a field named X from
            // "Audio/X".
            foreach (var field in typeof(AudioPlayer).GetFields().Where(i => i.FieldType == typeof(AudioClip)))
            {
                field.SetValue(audio, Resources.Load<AudioClip>("Audio/" + field.Name));
            }

            BuildMenu(root, navigator);
            BuildSelectHero(root, navigator);
            BuildLoadHero(root, navigator);
            BuildSettings(root, navigator);
            BuildMap(root, navigator);
            BuildLoading(root);
            // Battle is built before Effects, which takes its Ground as the Transform, and before
            // the dialog, which receives it.
            var battle = BuildBattle(root, navigator);
            BuildDialog(root, navigator, battle);
            BuildShop(root, navigator);
            BuildInventory(root, navigator);
            BuildCharacteristics(root, navigator);
            BuildSkillTree(root, navigator);

            var adsReward = BuildScreen<AdsReward>(root);

            adsReward.Description = Label("Description", adsReward.Panel.transform, 0, 100);
            Button("OK", adsReward.Panel.transform, 0, -200, navigator, "OpenMap");

            var effects = Add<Effects>("Effects", root);

            effects.Transform = battle.Ground;
            effects.AudioPlayer = audio;

            foreach (var field in typeof(Effects).GetFields().Where(i => i.FieldType == typeof(Color)))
            {
                field.SetValue(effects, Color.white);
            }
        }

        private static void BuildMenu(Transform root, Navigator navigator)
        {
            var menu = BuildScreen<Menu>(root);
            var panel = menu.Panel.transform;

            Label("Title", panel, 0, 300, "Tap Heroes");
            Button("Continue", panel, 0, 100, menu, "ContinueGame");
            Button("NewGame", panel, 0, 0, menu, "StartNewGame", "New game");
            Button("Settings", panel, 0, -100, menu, "OpenSettings");
            Button("Simulate", panel, 0, -200, menu, "Simulate");
            // Labelled Quit, but it calls the navigator's Back method like every other Back
            // button.
            Button("Back", panel, 0, -300, navigator, "Back", "Quit");
            // Only this panel is switched on, so the menu is the screen shown at start.
            menu.Panel.SetActive(true);
        }

        private static void BuildSelectHero(Transform root, Navigator navigator)
        {
            var selectHero = BuildScreen<SelectHero>(root);
            var panel = selectHero.Panel.transform;
            // One dummy per hero id, placed at x -600, -200, 200 and 600 (-600 + 400 i).
            var heroes = new[] { HeroId.StoneHead, HeroId.OakStump, HeroId.HawkEye, HeroId.BookWorm };

            selectHero.Dummies = heroes.Select((id, i) =>
            {
                var dummy = BuildHero<HeroDummy>(id.ToString(), panel, -600 + 400 * i, -100);
                var button = dummy.gameObject.AddComponent<SelectButton>();

                button.Listener = selectHero;
                button.Method = "Select";
                // The id's name is passed as the button's parameter and formatted into
                // Hero.HeadPath to pick the head.
                button.Params = id.ToString();
                dummy.HeadAnimation.Path = string.Format(Hero.HeadPath, id);

                return dummy;
            }).ToList();
            selectHero.Description = Label("Description", panel, 0, 250);
            selectHero.StartButton = Button("Start", panel, 300, -400, selectHero, "StartGame");
            Button("Back", panel, -300, -400, navigator, "Back");
        }

        private static void BuildLoadHero(Transform root, Navigator navigator)
        {
            var loadHero = BuildScreen<LoadHero>(root);
            var panel = loadHero.Panel.transform;

            loadHero.Dummy = BuildHero<HeroDummy>("Dummy", panel, 0, -100);
            loadHero.HeroLevel = Label("HeroLevel", panel, 0, 250);
            loadHero.PreviousButton = Button("Previous", panel, -400, 0, loadHero, "ShowPrevious");
            loadHero.NextButton = Button("Next", panel, 400, 0, loadHero, "ShowNext");
            Button("Load", panel, 300, -400, loadHero, "Load");
            Button("Back", panel, -300, -400, navigator, "Back");
        }

        private static void BuildSettings(Transform root, Navigator navigator)
        {
            var settings = BuildScreen<Settings>(root);
            var panel = settings.Panel.transform;

            settings.EffectsButton = Button("Effects", panel, 0, 100, settings, "TweenEffects");
            settings.MusicButton = Button("Music", panel, 0, 0, settings, "TweenMusic");
            Button("Apply", panel, 0, -200, settings, "Apply");
            Button("Back", panel, -300, -400, navigator, "Back");
        }

        private static void BuildMap(Transform root, Navigator navigator)
        {
            var map = BuildScreen<Map>(root);
            var panel = map.Panel.transform;
            // Zones is an array of zone names; index i in it is the page and background for zone
            // i, and that is what the Zone numbers in Locations, Shops and NextZones refer to.
            var zones = _content.Root.GetProperty("Zones").EnumerateArray().Select(i => i.GetString()).ToList();

            map.Background = Add<UITexture>("Background", panel);
            map.Backgrounds = zones.Select(i => Resources.Load<Texture>("Backgrounds/Map/" + i)).ToList();
            map.ZoneName = Label("ZoneName", panel, 0, 450);
            map.Paging = Add<Paging>("Zones", panel);

            var pages = zones.Select(i => Node(i, map.Paging.transform).transform).ToList();

            // One back-link per page: page 0 gets null, and every later page gets a "<" button at
            // its left edge calling PreviousZone. These buttons are the path starts for the first
            // location of each zone.
            var entries = pages.Select((page, i) => i == 0 ? null : Button("PreviousZone", page, -750, 0, map, "PreviousZone", "<").transform).ToList();

            foreach (var json in _content["Locations"])
            {
                // Location comes from the entry's Location object; the entry's Zone and Position
                // place its button.
                var location = _content.Map<Location>(json.GetProperty("Location"));
                var button = ZoneButton<LocationButton>(json, location.Id, pages);
                var zone = json.GetProperty("Zone").GetInt32();

                button.Location = location;

                // a zone's first location: its path comes in from the page's edge, not from the previous page
                button.GetComponent<PathNode>().From = entries[zone];
                // Clearing the slot gives every later location in the same zone a null From, and
                // all of zone 0 gets null; e.g. with zone 1 locations listed as P then Q, P links
                // from zone 1's "<" button and Q from nothing.
                entries[zone] = null;
            }

            foreach (var json in _content["Shops"])
            {
                var shop = _content.Map<ShopParams>(json.GetProperty("ShopParams"));
                var button = ZoneButton<ShopButton>(json, shop.Id, pages);

                button.ShopParams = shop;
            }

            foreach (var json in _content["NextZones"])
            {
                // Next-zone buttons get no PathNode, and their Params string comes from the entry.
                var button = ZoneButton<NextZoneButton>(json, "NextZone", pages, false);

                button.Listener = map;
                button.Method = "NextZone";
                button.Params = json.GetProperty("Params").GetString();
                button.Text.text = ">";
            }

            // Bottom row at y -420, 200 apart on each side, with Back alone at the top left.
            Button("Enter", panel, 650, -420, map, "EnterLocation");
            map.GameShopButton = Button("GameShop", panel, 450, -420, map, "OpenGameShop", "Shop");
            // The Ads button calls the navigator, not the map.
            map.AdsButton = Button("Ads", panel, 250, -420, navigator, "OpenAds");
            Button("Inventory", panel, -250, -420, navigator, "OpenInventory");
            Button("Characteristics", panel, -450, -420, navigator, "OpenCharacteristics");
            Button("SkillTree", panel, -650, -420, navigator, "OpenSkillTree", "Skills");
            Button("Back", panel, -750, 450, navigator, "Back");
        }

        /// <summary>
        /// Places the button on the page given by Zone, at the two numbers in Position; a Zone
        /// outside the Zones list makes the page index throw.
        /// </summary>
        private static T ZoneButton<T>(System.Text.Json.JsonElement json, string name, List<Transform> pages, bool path = true) where T : GameButton
        {
            var position = json.GetProperty("Position");
            var button = Button<T>(name, pages[json.GetProperty("Zone").GetInt32()], position[0].GetSingle(), position[1].GetSingle());

            if (path)
            {
                button.gameObject.AddComponent<PathNode>();
            }

            return button;
        }

        private static void BuildLoading(Transform root)
        {
            var loading = BuildScreen<Loading>(root);
            var panel = loading.Panel.transform;

            loading.TipName = Label("TipName", panel, 0, 200);
            loading.Text = Label("Text", panel, 0, 100);
            loading.Progress = Bar("Progress", panel, 0, -200);
            loading.StartButton = Button("Start", panel, 0, -350, loading, "StartGame");
            // An empty node under the loading panel, handed to Loading.
            loading.InstanceCache = Node("InstanceCache", panel).transform;
        }

        private static Battle BuildBattle(Transform root, Navigator navigator)
        {
            var battle = BuildScreen<Battle>(root);
            var panel = battle.Panel.transform;

            battle.Background = Add<UITexture>("Background", panel);
            battle.Ground = Node("Ground", panel, 0, -300).transform;
            battle.Pentagram = Add<Pentagram>("Pentagram", panel, 0, 230);
            battle.HeroGold = Label("Gold", panel, 650, 450);
            // Gold and Level labels carry a PositionSpring that starts disabled.
            battle.HeroGold.gameObject.AddComponent<PositionSpring>().enabled = false;
            battle.HeroLevel = Label("Level", panel, -650, 450);
            battle.HeroLevel.gameObject.AddComponent<PositionSpring>().enabled = false;
            battle.HeroExp = Label("Exp", panel, -450, 450);
            battle.ExpProgress = Bar("ExpProgress", panel, -450, 420);
            // Three potion buttons, i from 1 to 3, at x -650, -550 and -450, each calling
            // DrinkPotion with an empty label and an extra UITexture.
            battle.PotionButtons = Enumerable.Range(1, 3).Select(i =>
            {
                var button = Button("Potion" + i, panel, -750 + 100 * i, -450, battle, "DrinkPotion", string.Empty);

                button.gameObject.AddComponent<UITexture>();

                return button;
            }).ToList();
            battle.PauseButton = Button("Pause", panel, 750, 450, battle, "Pause");

            battle.PausePanel = Add<TweenPanel>("PausePanel", panel);
            // Resume calls the same Pause method as the pause button.
            Button("Resume", battle.PausePanel.transform, 0, 50, battle, "Pause");
            Button("Leave", battle.PausePanel.transform, 0, -50, navigator, "Back");

            battle.CompletePanel = Add<TweenPanel>("CompletePanel", panel);
            Button("Continue", battle.CompletePanel.transform, 0, 0, navigator, "Back");

            // SkillPanel is left empty here.
            battle.SkillPanel = Add<TweenPanel>("SkillPanel", panel, 0, 0);

            return battle;
        }

        private static void BuildDialog(Transform root, Navigator navigator, Battle battle)
        {
            // The dialog gets a hero dummy on its own Ground at y -300, like the battle's ground.
            var dialog = BuildScreen<Dialog>(root);
            var panel = dialog.Panel.transform;

            dialog.Background = Add<UITexture>("Background", panel);
            dialog.Ground = Node("Ground", panel, 0, -300).transform;
            dialog.Hero = BuildHero<HeroDummy>("Hero", dialog.Ground);
            dialog.Message = Label("Message", panel);
            dialog.NextButton = Button("Next", panel, 650, -420, dialog, "NextMessage");
            // Next and End share one position at 650, -420; Yes and No sit under one Choose node,
            // which the dialog holds as ChooseButtons.
            dialog.EndButton = Button("End", panel, 650, -420, navigator, "CloseDialog");
            dialog.ChooseButtons = Node("Choose", panel);
            Button("Yes", dialog.ChooseButtons.transform, 450, -420, dialog, "Yes");
            Button("No", dialog.ChooseButtons.transform, 650, -420, dialog, "No");
        }

        /// <summary>
        /// Builds the parts Shop and Inventory share; the screen's Panel must already exist, so
        /// this runs after BuildScreen. ItemName, ItemPrice and ItemParams sit under Selection, 50
        /// units apart.
        /// </summary>
        private static void BuildItemWorkspace(ItemWorkspace workspace, Navigator navigator)
        {
            var panel = workspace.Panel.transform;

            workspace.Dummy = BuildHero<HeroDummy>("Dummy", panel, 0, -250);
            workspace.Selection = Node("Selection", panel, 0, 200);
            workspace.ItemName = Label("ItemName", workspace.Selection.transform, 0, 100);
            workspace.ItemPrice = Label("ItemPrice", workspace.Selection.transform, 0, 50);
            workspace.ItemParams = Label("ItemParams", workspace.Selection.transform, 0, 0);
            Button("Back", panel, -750, 450, navigator, "Back");
        }

        /// <summary>
        /// A bag is an empty Grid node under the Bag component.
        /// </summary>
        private static Bag BuildBag(string name, Transform parent, float x, float y)
        {
            var bag = Add<Bag>(name, parent, x, y);

            bag.Grid = Node("Grid", bag.transform).transform;

            return bag;
        }

        private static void BuildShop(Transform root, Navigator navigator)
        {
            var shop = BuildScreen<Shop>(root);
            var panel = shop.Panel.transform;

            BuildItemWorkspace(shop, navigator);
            shop.ShopName = Label("ShopName", panel, 0, 450);
            shop.ShopBag = BuildBag("ShopBag", panel, -750, 350);
            shop.PlayerBag = BuildBag("PlayerBag", panel, 300, 350);
            // Buy and Sell share the same spot under Selection, as Equip and Remove do in the
            // inventory.
            shop.BuyButton = Button("Buy", shop.Selection.transform, 0, -100, shop, "Buy");
            shop.SellButton = Button("Sell", shop.Selection.transform, 0, -100, shop, "Sell");
        }

        private static void BuildInventory(Transform root, Navigator navigator)
        {
            var inventory = BuildScreen<Inventory>(root);
            var panel = inventory.Panel.transform;
            // Equipment sits at x -600 on the inventory panel; its slots are made by the local
            // Slot function below.
            var equipment = Add<Equipment>("Equipment", panel, -600, 0);

            BuildItemWorkspace(inventory, navigator);
            inventory.Equipment = equipment;
            inventory.PlayerBag = BuildBag("PlayerBag", panel, 300, 350);
            inventory.EquipButton = Button("Equip", inventory.Selection.transform, 0, -100, inventory, "Equip");
            inventory.RemoveButton = Button("Remove", inventory.Selection.transform, 0, -100, inventory, "Remove");
            inventory.HeroStatus = BuildHeroStatus(panel, 300, -200);

            // Makes an empty slot node under Equipment with a UISprite as its shadow, returned
            // through out so the caller can store it in a field or array element.
            Transform Slot(string name, float x, float y, out UIBasicSprite shadow)
            {
                var slot = Node(name, equipment.transform, x, y).transform;

                shadow = slot.gameObject.AddComponent<UISprite>();

                return slot;
            }

            equipment.Helmet = Slot("Helmet", 0, 300, out equipment.HelmetShadow);
            equipment.Armor = Slot("Armor", 0, 150, out equipment.ArmorShadow);
            equipment.Weapon = Slot("Weapon", -150, 150, out equipment.WeaponShadow);
            equipment.Shield = Slot("Shield", 150, 150, out equipment.ShieldShadow);
            // The shadow arrays must exist before the Select runs, since each lambda writes into
            // them through out. ToArray runs the lambdas at once, so rings land at x -150 and 150,
            // y 0, and potions at x -150, 0 and 150, y -150.
            equipment.RingShadows = new UIBasicSprite[2];
            equipment.Rings = Enumerable.Range(0, 2).Select(i => Slot("Ring" + (i + 1), -150 + 300 * i, 0, out equipment.RingShadows[i])).ToArray();
            equipment.PotionShadows = new UIBasicSprite[3];
            equipment.Potions = Enumerable.Range(0, 3).Select(i => Slot("Potion" + (i + 1), -150 + 150 * i, -150, out equipment.PotionShadows[i])).ToArray();
        }

        private static HeroStatus BuildHeroStatus(Transform parent, float x, float y)
        {
            var status = Add<HeroStatus>("HeroStatus", parent, x, y);
            // Every UILabel field of HeroStatus gets a label named after it, stacked 30 units
            // apart in the order GetFields returns, e.g. the third at y -60.
            var fields = typeof(HeroStatus).GetFields().Where(i => i.FieldType == typeof(UILabel)).ToList();

            for (var i = 0; i < fields.Count; i++)
            {
                fields[i].SetValue(status, Label(fields[i].Name, status.transform, 0, -30 * i));
            }

            return status;
        }

        private static void BuildCharacteristics(Transform root, Navigator navigator)
        {
            var characteristics = BuildScreen<Characteristics>(root);
            var panel = characteristics.Panel.transform;
            // names and methods pair by index; for each name, Characteristics must have a field of
            // that name and one named "Inc" plus that name.
            var names = new[] { "Consitution", "Stamina", "Strength", "Dexterity", "Intelligence" };
            var methods = new[] { "AddConsitution", "AddStamina", "AddStrength", "AddDextery", "AddIntelligence" };

            characteristics.HeroStatus = BuildHeroStatus(panel, 300, 300);

            for (var i = 0; i < names.Length; i++)
            {
                // Rows go down 100 at a time from y 300: the label at x -400, the "+" button at x
                // -200.
                typeof(Characteristics).GetField(names[i]).SetValue(characteristics, Label(names[i], panel, -400, 300 - 100 * i));
                typeof(Characteristics).GetField("Inc" + names[i]).SetValue(characteristics, Button("Inc" + names[i], panel, -200, 300 - 100 * i, characteristics, methods[i], "+"));
            }

            characteristics.SkillPoints = Label("SkillPoints", panel, -400, -250);
            Button("Back", panel, -750, 450, navigator, "Back");
        }

        private static void BuildSkillTree(Transform root, Navigator navigator)
        {
            var skillTree = BuildScreen<SkillTree>(root);
            var panel = skillTree.Panel.transform;
            // Skill buttons follow the order of the Skills array and fetch their container by
            // name, so BuildDatabase must have registered them first.
            var skills = _content["Skills"].Select(i => i.GetProperty("name").GetString()).ToList();

            skillTree.Description = Label("Description", panel, 300, 300);

            for (var i = 0; i < skills.Count; i++)
            {
                // Five per row: x -700 + 150 (i mod 5), y 350 - 120 (i div 5); e.g. i = 7 gives x
                // -400, y 230.
                var button = Button<SkillButton>(skills[i], panel, -700 + 150 * (i % 5), 350 - 120 * (i / 5));

                button.Skill = _content.Get<SkillParamsContainer>(skills[i]);
                button.Level = Label("Level", button.transform, 0, -40);
            }

            // Each Trials entry is a Location object itself, not wrapped as in Locations; buttons
            // are named by its Id and placed at x -500, -200, 100 and so on along y -350.
            skillTree.FirstTrials = _content["Trials"].Select((json, i) =>
            {
                var location = _content.Map<Location>(json);
                var button = Button<TrialButton>(location.Id, panel, -500 + 300 * i, -350);

                button.Location = location;

                return button;
            }).ToList();

            Add<PentagramDummy>("PentagramDummy", panel, 300, -150);
            Button("Back", panel, -750, 450, navigator, "Back");
        }

        #endregion
    }
}
