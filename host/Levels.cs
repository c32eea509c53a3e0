// The game's two levels, built in code as the Unity scenes built them: level 0, the loading screen
// that LoadingTextss drives, and level 1, the aquarium (also registered under the name that
// GameMenu.LoadQuariumLevel loads). Every object that src/ expects is created and wired as the scene
// wired it, with blank placeholder art. Each level's root objects are built inactive, so no Awake
// runs before all fields are set, then activated in order: SystemManager first, GameMenu last.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static class Levels
    {
        public const string LoadingLevel = "Loading";
        public const string AquariumLevel = "iQuarium";

        const int GuiLayer = 11;
        const int DialogLayer = 8;
        const int WallLayer = 13;
        const int MovableLayer = 14;
        const float PagesX = 1000;
        const float PagesY = 1000;
        const float PageSpacing = 100;

        // Text ids of the loading screen's hints and of the tutorial's ten steps (their texts belong
        // in the tables under src/Resources/Localization).
        static readonly string[] LoadingTextIds = { "IQ_070", "IQ_071", "IQ_072" };
        static readonly string[] TutorialTextIds =
            { "IQ_060", "IQ_061", "IQ_062", "IQ_063", "IQ_064", "IQ_065", "IQ_066", "IQ_067", "IQ_068", "IQ_069" };
        // The store's products: 0 the points pack, 1..7 the themes ThemesPage shows as purchase themes
        // 0..6, 8 the bundle (Store.isWholePackBought reads 2, 4, 6 and 7 as its themes). Theme ids
        // follow the four free ones, so product 2 is theme 5 and product 6 theme 9, the themes that
        // FishTextureChanger gives the Zombie and the Military skins. The ids are the Google Play
        // SKUs (lower case) that IAPAndroid buys and restores; Store.convertOldSave maps old saves to an
        // older set.
        static readonly string[] StoreIds =
        {
            "pl.lorlarix.iquarium.5000pts", "pl.lorlarix.iquarium.5000pts.piratetheme",
            "pl.lorlarix.iquarium.5000pts.zombietheme", "pl.lorlarix.iquarium.gangstatheme",
            "pl.lorlarix.iquarium.pinktheme", "pl.lorlarix.iquarium.xmastheme",
            "pl.lorlarix.iquarium.militarytheme", "pl.lorlarix.iquarium.2011theme",
            "pl.lorlarix.iquarium.bundle4themes5000pts"
        };

        // The level being built: its roots in activation order, and what later objects refer to.
        static readonly List<GameObject> roots = new List<GameObject>();
        static Shader shader;
        static Camera guiCamera;

        public static void Register()
        {
            Engine.RegisterLevel(0, LoadingLevel, () => Build(BuildLoading));
            Engine.RegisterLevel(1, AquariumLevel, () => Build(BuildAquarium));
        }

        // Sets the data folder, registers the levels and loads the loading screen (one frame).
        public static void Launch(string dataPath)
        {
            Engine.DataPath = dataPath;
            Register();
            Application.LoadLevel(0);
            Commands.Frames(1);
        }

        static void Build(System.Action build)
        {
            roots.Clear();
            shader = Shader.Find("Diffuse");
            build();
            foreach (GameObject root in roots)
            {
                root.SetActive(true);
            }
            roots.Clear();
        }

        static void BuildLoading()
        {
            GameObject cameraObject = Root("Main Camera", 0, 0, -10);
            cameraObject.tag = "MainCamera";
            Camera camera = cameraObject.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 5;

            Texture2D picture = Tex();
            Quad(Root("LoadingScreen")).material.mainTexture = picture;
            GameObject text = Root("LoadingText", 0, -3, -1);
            AddText(text, "");
            LoadingTextss loading = text.AddComponent<LoadingTextss>();
            loading.LoadingTexts = LoadingTextIds;
            loading.LoadingScreen = picture;
            loading.LoadingScreenDemo = Tex();
        }

        static void BuildAquarium()
        {
            CProduct[] products = Products();

            // SystemManager's Awake installs the Android service classes (in-app, game center,
            // cloud) before anything asks for them.
            SystemManager system = Root("SystemManager").AddComponent<SystemManager>();
            system._InAppsData = new IDInAppManager.InAppData[products.Length];
            for (int i = 0; i < products.Length; i++)
            {
                system._InAppsData[i] = new IDInAppManager.InAppData();
                system._InAppsData[i]._InAppID = products[i].id;
                system._InAppsData[i]._Consumable = i == 0;
            }

            BuildLocalization();
            Root("SaveGame").AddComponent<SaveGame>().mood_speed_modifier = 1;
            Root("Platform").AddComponent<Platform>();
            Root("MainLoop").AddComponent<MainLoop>();
            Root("NewItemQueue").AddComponent<NewItemQueue>();
            Shop shop = BuildShop();
            Store store = Root("Store").AddComponent<Store>();
            store.productsForAndroid = products;
            store.productsForFree = new CProduct[0];
            store.productsForFull = new CProduct[0];
            Root("Tapjoy").AddComponent<Tapjoy>().icon = Tex();
            Root("IAPAndroid").AddComponent<IAPAndroid>();
            Root("AchievementsManager").AddComponent<AchievementsManager>();
            BuildFoodManager(shop);
            AkcjeUzytkownika actions = Root("AkcjeUzytkownika").AddComponent<AkcjeUzytkownika>();
            actions.DefaultMiejscaUcieczki = new GameObject[] { Root("HidePlace 1", -30, 8, 50), Root("HidePlace 2", 30, 8, 50) };
            iQuariumPopulation population = Root("iQuariumPopulation").AddComponent<iQuariumPopulation>();
            population._FishItem = shop.Inventory[0];
            population._iOSMaxNumFish = new iQuariumPopulation.iOSData[0];

            GameObject mainCamera = Root("Main Camera", 0, 18.5f, -150);
            mainCamera.tag = "MainCamera";
            Camera camera = mainCamera.AddComponent<Camera>();
            camera.fieldOfView = 14.6f;
            camera.nearClipPlane = 1;
            camera.farClipPlane = 1000;
            mainCamera.AddComponent<CameraControl>();
            BuildTank();
            BuildBubbles();
            BuildBonus();

            // The GUI camera rig: GameMenu moves it in front of the page shown.
            GameObject rig = Root("GUI Camera Handler", PagesX, PagesY, 0.5f);
            GameObject guiCameraObject = Child(rig, "GUI Camera", 0, 0, -10);
            guiCamera = guiCameraObject.AddComponent<Camera>();
            guiCamera.orthographic = true;
            guiCamera.orthographicSize = 8.5f;
            guiCamera.nearClipPlane = 0.3f;
            guiCamera.farClipPlane = 50;
            guiCamera.depth = 1;
            Material fade = Mat(Color.black);
            Quad(Child(rig, "Fade", 0, 0, -9)).sharedMaterial = fade;

            MenuPage[] pages =
            {
                LoadingPage(0), StandbyPage(1), PanelPage(2), InventoryPage(3), ThemesPage(4), IAPPage(5, "IAP Shop"),
                CreditsPage(6), NewsPage(7), OptionsPage(8), HelpPage(9), PhotoPage(10), IAPPage(11, "Buy Points"), ExitPage(12)
            };
            MenuPage standby = pages[1];

            Tutorial tutorial = BuildTutorial(standby, pages[3]);

            DialogBabyModeOnOf babyDialog = BuildBabyDialog(rig);
            DialogManager dialogs = Root("DialogManager").AddComponent<DialogManager>();
            dialogs._Camera = guiCamera;
            dialogs._Dialogs = new TDialog[] { babyDialog };
            Root("GameInput").AddComponent<GameInput>()._DialogManager = dialogs;

            GameObject menuObject = Root("GameMenu");
            Animation animation = menuObject.AddComponent<Animation>();
            Clip(animation, "Fade In Long", 1.0f, "onWylotEnd");
            Clip(animation, "Fade In", 0.3f, "onWylotEnd");
            Clip(animation, "Fade Out", 0.3f, "onWlotEnd");
            animation.playAutomatically = false;
            GameMenu menu = menuObject.AddComponent<GameMenu>();
            menu.FadeMaterials = new Material[] { fade };
            menu.Fade = 1;
            menu.GUICameraHandler = rig;
            menu.GUICamera = guiCamera;
            menu.MainCamera = camera;
            menu.LoadingPage = pages[0];
            menu.StandbyPage = standby;
            menu.PanelPage = pages[2];
            menu.InventoryPage = pages[3];
            menu.ThemesPage = pages[4];
            menu.IAPPage = pages[5];
            menu.CreditsPage = pages[6];
            menu.IDNewsPage = pages[7];
            menu.OptionsPage = pages[8];
            menu.HelpPage = pages[9];
            menu.PhotoShootPage = pages[10];
            menu.BuyPointsPage = pages[11];
            menu.ExitPage = pages[12];
            menu.AktywneMenu = pages[0];
            menu.foodButtonSelected = tutorial.foodButtonSelected;
            menu.moveButtonSelected = tutorial.moveButtonSelected;
            menu.foodbutton = tutorial.foodButton;
            menu.movebutton = tutorial.moveButton;
            menu.button = tutorial.button;
            menu.PopupHook = Child(rig, "PopupHook", 0, 3, 0);
            menu.PopupPrefab = PointsPopupPrefab();
            babyDialog._GameMenu = menu;
        }

        // ----- the aquarium's objects -----

        static CProduct[] Products()
        {
            CProduct[] products = new CProduct[StoreIds.Length];
            for (int i = 0; i < products.Length; i++)
            {
                products[i] = new CProduct();
                products[i].id = StoreIds[i];
                products[i].price = i == 0 ? "0.99" : "1.99";
                products[i].icon = Tex();
                products[i].extraPoints = i <= 2 || i == 8;
                products[i].specialPack = i == 8;
            }
            return products;
        }

        // The shop and its inventory: the fish and the four foods first (the population manager and
        // the food manager refer to them), then one or two items per category, each with a blank
        // prefab registered under its Resources path. The tutorial's items open one a point, as
        // each tutorial purchase pays one: the water at 0, the stone 1, the fish 2, the orange food 3.
        static Shop BuildShop()
        {
            GameObject go = Root("Shop");
            go.AddComponent<AudioSource>();
            Shop shop = go.AddComponent<Shop>();
            shop.Inventory = new Item_Shop[]
            {
                Item(go, 1, "Fish", eTypPrzedmiotu.Ryba, 2, FishPrefab()),
                Item(go, 2, "Food_Orange", eTypPrzedmiotu.Jedzenie, 3, null),
                Item(go, 3, "Food_Blue", eTypPrzedmiotu.Jedzenie, 30, null),
                Item(go, 4, "Food_Citron", eTypPrzedmiotu.Jedzenie, 100, null),
                Item(go, 5, "Food_Aphrodisiac", eTypPrzedmiotu.Jedzenie, 500, null),
                Item(go, 31, "Stone1", eTypPrzedmiotu.Kamien, 1, Movable("Stone1", -20, 6, 40, 6, false, typeof(TutorialGravel))),
                Item(go, 11, "Sand1", eTypPrzedmiotu.Piasek, 5, SandPrefab("Sand1", 0, 3, 35)),
                Item(go, 21, "Plant1", eTypPrzedmiotu.Roslina, 2, Movable("Plant1", 15, 10, 45, 14, true, typeof(TutorialPlant))),
                Item(go, 22, "Plant2", eTypPrzedmiotu.Roslina, 50, Movable("Plant2", -10, 10, 50, 14, true)),
                Item(go, 41, "Driftwood1", eTypPrzedmiotu.Driftwood, 10, Movable("Driftwood1", 25, 6, 40, 6, false)),
                Item(go, 81, "Backdrop1", eTypPrzedmiotu.Tlo, 20, Decor("Backdrop1", 0, 22, 63)),
                Item(go, 62, "Clock1", eTypPrzedmiotu.Zegar, 200, ClockPrefab("Clock1", 30, 30, 60)),
                Item(go, 51, "Wreck1", eTypPrzedmiotu.Ornament, 1000, Decor("Wreck1", -25, 6, 45, true)),
                Item(go, 82, "Backdrop2", eTypPrzedmiotu.Tlo, 300, Decor("Backdrop2", 0, 22, 63)),
                Item(go, 77, "StoneOfLove", eTypPrzedmiotu.Kamien, 400, StoneOfLovePrefab()),
                // The water: owning it (save id 80) brings the finger (Shop.Palec); it is never sold.
                Item(go, 80, "Aquarium", eTypPrzedmiotu.Akwarium, 0, AquariumPrefab()),
            };
            System.Array.Find(shop.Inventory, item => item.SaveID == 80).isUnselectable = true;
            shop.ThemesIcons = Texs(4);
            shop.IAPThemesIcons = Texs(7);
            shop.ThemeNames = new string[] { "Sea", "Night", "Coral", "Pirate", "Zombie", "Gangsta", "Pink", "Xmas", "Military", "2011" };
            foreach (string theme in shop.ThemeNames)
            {
                Resources.Register("#themes/" + theme, theme == "Military" ? MilitaryTheme() : Decor(theme, 0, 22, 62));
            }
            shop.groundsNames = new string[0];
            shop.Palec = Prefab("Palec", palec =>
            {
                palec.AddComponent<ParticleEmitter>();
                palec.AddComponent<Palec>()._AudioBubbles = palec.AddComponent<AudioSource>();
            });
            return shop;
        }

        static Item_Shop Item(GameObject shop, int saveId, string name, eTypPrzedmiotu type, int points, GameObject prefab)
        {
            Item_Shop item = Child(shop, "Item " + name).AddComponent<Item_Shop>();
            item.SaveID = saveId;
            item.Nazwa = name;
            item.LocalizationID = "IQ_" + (100 + saveId);
            item.WarunekPojawienia = points;
            item.Typ = type;
            item.ResourceName = name;
            if (prefab != null)
            {
                Resources.Register(name, prefab);
            }
            return item;
        }

        // A rated one (the wreck) lets its purchase allow the rating prompt (RateTheApp).
        static GameObject Decor(string name, float x, float y, float z, bool rated = false)
        {
            return Prefab(name, go =>
            {
                go.transform.position = new Vector3(x, y, z);
                Quad(go);
                if (rated)
                {
                    go.AddComponent<RateTheApp>();
                }
            });
        }

        // The stone of love (save id 77, iQuariumPopulation._StoneOfLoveID): owned, it raises the
        // chance of a new fish; it fades in when a fish eats the love food (ItemStoneOfLove).
        static GameObject StoneOfLovePrefab()
        {
            return Prefab("StoneOfLove", go =>
            {
                go.transform.position = new Vector3(-35, 6, 40);
                Quad(go);
                go.AddComponent<ItemStoneOfLove>()._FadeAnim = AnimationCurve.Linear(0, 0, 1, 1);
            });
        }

        // The water, the tutorial's first purchase (TutorialAkwarium).
        static GameObject AquariumPrefab()
        {
            return Prefab("Aquarium", go =>
            {
                go.transform.position = new Vector3(0, 22, 35);
                Quad(go);
                TutorialScript(go, typeof(TutorialAkwarium));
            });
        }

        // A tutorial item's script, and the clip TutorialAkwarium and TutorialPlant play when bought.
        static void TutorialScript(GameObject go, System.Type tutorial)
        {
            if (tutorial != null)
            {
                Animation animation = go.AddComponent<Animation>();
                animation.playAutomatically = false;
                animation.clip = Clip(animation, "WodaWlana", 2.0f, "OnWodaWlana");
                go.AddComponent(tutorial);
            }
        }

        // A decoration the Move button lets the player drag (its collider on the layer the finger
        // tests, Item_Movable); a plant also pops up when it arrives and grows with the points
        // earned since it was bought. The tutorial's stone and plant carry the script that marks
        // their stage done.
        static GameObject Movable(string name, float x, float y, float z, float height, bool plant, System.Type tutorial = null)
        {
            return Prefab(name, go =>
            {
                TutorialScript(go, tutorial);
                go.transform.position = new Vector3(x, y, z);
                go.layer = MovableLayer;
                Quad(go);
                go.AddComponent<BoxCollider>().size = new Vector3(6, height, 4);
                go.AddComponent<Item_Movable>().root = go;
                if (plant)
                {
                    Item_Growable growth = go.AddComponent<Item_Growable>();
                    growth.IleRazyUrosnie = 2;
                    growth.RosnijOsX = growth.RosnijOsY = growth.RosnijOsZ = true;
                    growth.PunktowDoFull = 500;
                    go.AddComponent<ArcadePopup>();
                }
            });
        }

        // Sand that its inflow animations pour in when it arrives (WjazdPiasku).
        static GameObject SandPrefab(string name, float x, float y, float z)
        {
            return Prefab(name, go =>
            {
                go.transform.position = new Vector3(x, y, z);
                Quad(go);
                Animation inflow = Child(go, "Inflow").AddComponent<Animation>();
                inflow.playAutomatically = false;
                inflow.clip = Clip(inflow, "Wjazd", 2.0f);
                go.AddComponent<WjazdPiasku>().AnimacjeWlotu = new Animation[] { inflow };
            });
        }

        // A clock that drops from the drawer and lands (its clip's event), shows the time on its
        // face and sets the GUI clock option while it is in the aquarium (GuiClock).
        static GameObject ClockPrefab(string name, float x, float y, float z)
        {
            return Prefab(name, go =>
            {
                go.transform.position = new Vector3(x, y, z);
                Quad(go);
                Zegar clock = ClockFace(go);
                clock._EmitterFalling = Child(go, "Falling").AddComponent<ParticleEmitter>();
                clock._EmitterHitTheGround = Child(go, "HitTheGround").AddComponent<ParticleEmitter>();
                Animation drop = go.AddComponent<Animation>();
                drop.playAutomatically = false;
                drop.clip = Clip(drop, "Wpadanie", 1.0f, "EvClockHitTheGround");
                go.AddComponent<GuiClock>();
            });
        }

        // Four digits (and a spare) cut from a strip of ten, with the blinking dots between them.
        static Zegar ClockFace(GameObject go)
        {
            Zegar clock = go.AddComponent<Zegar>();
            Cyferka[] digits = new Cyferka[5];
            for (int i = 0; i < digits.Length; i++)
            {
                digits[i] = Quad(go, "Digit " + i, i - 2, 0, -0.1f).AddComponent<Cyferka>();
            }
            clock.H1 = digits[0];
            clock.H2 = digits[1];
            clock.M1 = digits[3];
            clock.M2 = digits[4];
            clock.K = digits[2];
            clock._Dots = Quad(go, "Dots", 0, 0, -0.2f);
            return clock;
        }

        // Theme 9's items: a ship at the surface that drops a bomb where it is tapped, and a
        // submarine on the right that fires a torpedo at the tapped height.
        static GameObject MilitaryTheme()
        {
            GameObject bomb = Shot("Bomb", true);
            GameObject torpedo = Shot("Torpedo", false);
            return Prefab("Military", go =>
            {
                GameObject ship = Quad(go, "Ship", 0, 42, 62);
                ship.AddComponent<BoxCollider>().size = new Vector3(90, 6, 1);
                ship.AddComponent<MilitaryThemeBomby>().BombPrefab = bomb;
                GameObject submarine = Quad(go, "Submarine", 38, 15, 62);
                submarine.AddComponent<BoxCollider>().size = new Vector3(10, 16, 1);
                submarine.AddComponent<MilitaryThemeTorpedy>().TorpedoPrefab = torpedo;
            });
        }

        static GameObject Shot(string name, bool bomb)
        {
            return Prefab(name, go =>
            {
                GameObject mesh = Quad(go, "Mesh", 0, 0);
                ParticleEmitter trail = Child(go, "Trail").AddComponent<ParticleEmitter>();
                ParticleEmitter boom = Child(go, "Boom").AddComponent<ParticleEmitter>();
                boom.emit = false;
                if (bomb)
                {
                    BombAI shot = go.AddComponent<BombAI>();
                    shot.BulletMesh = mesh;
                    shot.Trail = trail;
                    shot.Boom = boom;
                }
                else
                {
                    TorpedoAI shot = go.AddComponent<TorpedoAI>();
                    shot.BulletMesh = mesh;
                    shot.Trail = trail;
                    shot.Boom = boom;
                }
            });
        }

        // The fish: FishAI with its animation clips and speed/turn/level randomizers, the growth
        // script the population manager sets, and a body whose two materials FishTextureChanger
        // swaps.
        static GameObject FishPrefab()
        {
            return Prefab("Fish", go =>
            {
                go.transform.position = new Vector3(0, 20, 35);
                Animation animation = go.AddComponent<Animation>();
                animation.playAutomatically = false;
                foreach (string clip in new string[] { "idle", "idle_middle", "idle_full", "swimming", "turnRight20", "turnLeft20" })
                {
                    Clip(animation, clip, 1.0f);
                }
                // The fall into the tank when the fish is bought: WpadanieRyby plays it and its end
                // hands the fish back to FishAI.
                animation.clip = Clip(animation, "wpadanie", 2.0f, "WpadanieKoniec");
                FishAI fish = go.AddComponent<FishAI>();
                fish.RandPredkosci = Rand(2, 6, 0.3f, 1.0f, 0.01f, 0.05f);
                fish.RandSkrecania = Rand(1, 4, 0.5f, 1.5f, 0.02f, 0.1f);
                fish.RandPoziomu = Rand(2, 5, 0.2f, 1.0f, 0.01f, 0.05f);
                go.AddComponent<WpadanieRyby>();
                go.AddComponent<TutorialRyba>();
                Item_Growable growth = go.AddComponent<Item_Growable>();
                growth.IleRazyUrosnie = 2;
                growth.RosnijOsX = growth.RosnijOsY = growth.RosnijOsZ = true;
                growth.PunktowDoFull = 1000;

                GameObject body = Child(go, "Body");
                body.AddComponent<MeshFilter>();
                MeshRenderer renderer = body.AddComponent<MeshRenderer>();
                Material solid = Mat(Color.white);
                Material transparent = Mat(Color.white);
                renderer.materials = new Material[] { solid, transparent };
                FishTextureChanger skin = body.AddComponent<FishTextureChanger>();
                skin._FishAI = fish;
                skin.material1 = solid;
                skin.material2 = transparent;
                // One skin for each colour and mood (1 happy, 2 agressive, 3 depressed), named so a
                // look at the tank tells them apart.
                System.Func<string, Texture2D> named = n => { Texture2D t = Tex(); t.name = n; return t; };
                skin.Orange_1 = named("Orange_1"); skin.Orange_2 = named("Orange_2"); skin.Orange_3 = named("Orange_3");
                skin.Blue_1 = named("Blue_1"); skin.Blue_2 = named("Blue_2"); skin.Blue_3 = named("Blue_3");
                skin.Citron_1 = named("Citron_1"); skin.Citron_2 = named("Citron_2"); skin.Citron_3 = named("Citron_3");
                skin.Zombie = named("Zombie");
                skin.Military = named("Military");
                skin.Texture1 = skin.Texture2 = skin.Orange_1;
                skin.shaderSolid1 = Shader.Find("Fish/Solid");
                skin.shaderSolid2 = Shader.Find("Fish/Solid Blend");
                skin.shaderTransparent1 = Shader.Find("Fish/Transparent");
                skin.shaderTransparent2 = Shader.Find("Fish/Transparent Blend");
            });
        }

        static Randomizer Rand(float timeMin, float timeMax, float valueMin, float valueMax, float speedMin, float speedMax)
        {
            // Unity's serializer calls the private constructor; so does this.
            Randomizer random = (Randomizer)System.Activator.CreateInstance(typeof(Randomizer), true);
            random.ChangeTimeMin = timeMin;
            random.ChangeTimeMax = timeMax;
            random.ChangeValueMin = valueMin;
            random.ChangeValueMax = valueMax;
            random.ChangeSpeedMin = speedMin;
            random.ChangeSpeedMax = speedMax;
            return random;
        }

        static void BuildFoodManager(Shop shop)
        {
            GameObject go = Root("FoodManager");
            FoodManager food = go.AddComponent<FoodManager>();
            food._AudioDropFood = go.AddComponent<AudioSource>();
            food._FoodOrange = FoodPrefab("Orange", Jedzenie.EFoodType.Orange);
            food._FoodBlue = FoodPrefab("Blue", Jedzenie.EFoodType.Blue);
            food._FoodCitron = FoodPrefab("Citron", Jedzenie.EFoodType.Citron);
            food._FoodAfrodyzjak = FoodPrefab("Aphrodisiac", Jedzenie.EFoodType.Aphrodisiac);
            food._ShopItemFoodOrange = shop.Inventory[1];
            food._ShopItemFoodBlue = shop.Inventory[2];
            food._ShopItemFoodCitron = shop.Inventory[3];
            food._ShopItemFoodAfrodyzjak = shop.Inventory[4];
        }

        static GameObject FoodPrefab(string name, Jedzenie.EFoodType type)
        {
            return Prefab("Jedzenie " + name, go =>
            {
                // Its own z axis points up (as a model from a modelling tool comes in), so the
                // food sinks along its -z as Jedzenie moves it.
                go.transform.rotation = Quaternion.Euler(-90, 0, 0);
                Quad(go);
                Jedzenie food = go.AddComponent<Jedzenie>();
                food.life_time = 20;
                food.distance = 2;
                food._FoodType = type;
            });
        }

        // The tank's walls, on the layer the fish's whisker rays test, and the dirty front glass
        // that DirtMaster paints through its own camera.
        static void BuildTank()
        {
            GameObject tank = Root("Aquarium");
            Vector3[] walls =
            {
                new Vector3(-48, 22, 35), new Vector3(1, 50, 60), new Vector3(48, 22, 35), new Vector3(1, 50, 60),
                new Vector3(0, 22, 64), new Vector3(100, 50, 1), new Vector3(0, 22, 7), new Vector3(100, 50, 1),
                new Vector3(0, 3, 35), new Vector3(100, 1, 60)
            };
            for (int i = 0; i < walls.Length; i += 2)
            {
                GameObject wall = Child(tank, "Wall " + (i / 2 + 1), walls[i].x, walls[i].y, walls[i].z);
                wall.layer = WallLayer;
                wall.AddComponent<BoxCollider>().size = walls[i + 1];
            }

            GameObject glass = Child(tank, "Glass", 0, 22, 6);
            Quad(glass);
            glass.AddComponent<BoxCollider>().size = new Vector3(100, 50, 0.1f);
            GameObject dirtCamera = Root("DirtCamera", 0, 22, -20);
            Camera camera = dirtCamera.AddComponent<Camera>();
            camera.orthographic = true;
            // It sees the 20 x 10 area that DirtMaster maps the glass's UV onto (the thumb's place).
            camera.orthographicSize = 5;
            DirtMaster dirt = dirtCamera.AddComponent<DirtMaster>();
            dirt._DirtAquariumPlane = glass;
            dirt._BrudnaSzyba = glass;
            dirt._BaseDirt = Quad(dirtCamera, "BaseDirt", 0, 0, 10);
            dirt._Thumb = Quad(dirtCamera, "Thumb", 0, 0, 1).transform;
            dirt._Thumb.renderer.enabled = false;
            dirt._PatchDaddy = Child(dirtCamera, "Patches", 0, 0, 10);
            dirt._Patches = new Transform[] { Glon("Glon Small", 2, 2), Glon("Glon Big", 4, 3) };
            dirt._PatchHalfSpread = new Vector3(9, 4, 0);
            dirt._GlonGrowthCurve = AnimationCurve.Linear(0, 0, 30, 40);
            dirt._DirtGrowthSpeed = 1;
        }

        // An algae patch: a quad of its own size, built when DirtMaster places it (GenerateQuad).
        static Transform Glon(string name, float width, float height)
        {
            return Prefab(name, go =>
            {
                Quad(go);
                ZALNORIA_MeshQuad quad = go.AddComponent<ZALNORIA_MeshQuad>();
                quad._Axis = ZALNORIA_Enums.EWorldAxes.Z_MINUS;
                quad._QuadSize = new Vector2(width, height);
            }).transform;
        }

        // The treasure chest that drops a points bonus now and then.
        static void BuildBonus()
        {
            Vector3 start = new Vector3(0, 60, 35);
            GameObject go = Root("Bonus", start.x, start.y, start.z);
            go.AddComponent<BoxCollider>().size = new Vector3(4, 4, 4);
            Animation animation = go.AddComponent<Animation>();
            Clip(animation, "OpenBox", 1.0f);
            Clip(animation, "DirftBox", 2.0f);
            SkinnedMeshRenderer renderer = go.AddComponent<SkinnedMeshRenderer>();
            renderer.material = Mat(Color.white);
            Bonus bonus = go.AddComponent<Bonus>();
            bonus.StartPosition = start;
            bonus.maxSpeed = 0.3f;
            bonus.probabilityFactor = 10;
            bonus.meshRenderer = renderer;
            bonus.joint = Child(go, "joint");
            bonus.BombelkiWpadanie = Child(go, "BubblesFall").AddComponent<ParticleEmitter>();
            bonus.BombelkiBonus = Child(go, "BubblesBonus").AddComponent<ParticleEmitter>();
            bonus.Piasek1 = Child(go, "Sand1").AddComponent<ParticleEmitter>();
            bonus.Piasek2 = Child(go, "Sand2").AddComponent<ParticleEmitter>();
        }

        // ----- the menu pages, 100 units apart so the GUI camera sees one at a time -----

        static MenuPage Page(int index, string name, MenuState state)
        {
            GameObject go = Root("--- " + name, PagesX + PageSpacing * index, PagesY, 0);
            go.layer = GuiLayer;
            MenuPage page = go.AddComponent<MenuPage>();
            page.IdentyfikatorMenu = state;
            return page;
        }

        // The loading page has no state of its own in MenuState; DemoPage handles no key and none
        // of its buttons are here, so nothing interrupts the reload or the quit that follows it.
        static MenuPage LoadingPage(int index)
        {
            MenuPage page = Page(index, "Loading", MenuState.DemoPage);
            page.gameObject.AddComponent<LoadingTextInGame>().LoadingText = AddText(Child(page.gameObject, "LoadingText", 0, -5), "");
            return page;
        }

        static MenuPage StandbyPage(int index)
        {
            MenuPage page = Page(index, "Standby", MenuState.Standby);
            GameObject go = page.gameObject;
            // The button that opens the panel sits in the bottom row: the water stays free for the
            // food the tutorial has the player drop from this page (FoodManager drops none where a
            // tap hits the GUI). It is the page's way out, which the tutorial hides while it runs.
            StandbyPage standby = go.AddComponent<StandbyPage>();
            standby.ExitButton = Btn(go, Buttons.MainPanel, 7, -7);
            standby.StandbyText = AddText(Child(go, "StandbyText", 0, 4.5f, -0.5f), "");
            standby.InventoryButton = Btn(go, Buttons.OpenInventory, -11, -7);
            standby.Logo = Quad(go, "Logo", 0, 7.5f);
            standby.GUIClock = Quad(go, "GUIClock", 11, 7.5f);
            ClockFace(standby.GUIClock);
            standby.GUIClock.SetActive(false);
            standby.WelcomeTexts1 = new string[] { "Welcome back!", "Nice to see you again!" };
            standby.WelcomeTexts2 = new string[] { "You have been away for so long! I missed you." };
            GameObject food = Btn(go, Buttons.Food, -7, -7);
            standby._FoodIcon = food.AddComponent<GameObjectAPI>();
            Quad(food, "FoodSelected", 0, 0, -0.05f).SetActive(false);
            Quad(Btn(go, Buttons.MoveItem, -3, -7), "MoveSelected", 0, 0, -0.05f).SetActive(false);
            return page;
        }

        // The tutorial drives the Standby page's text, buttons and logo, and hides the page's and
        // the inventory's buttons to the panel while it runs.
        static Tutorial BuildTutorial(MenuPage standby, MenuPage inventory)
        {
            GameObject tutorialObject = Root("Tutorial");
            Tutorial tutorial = tutorialObject.AddComponent<Tutorial>();
            StandbyPage page = standby.GetComponent<StandbyPage>();
            // The tutorial writes and fades a text of its own on the page, so the page's greeting
            // keeps its colour once the tutorial is over.
            tutorial.standbyText = AddText(Child(standby.gameObject, "TutorialText", 0, 4.5f, -0.5f), "");
            tutorial.tekst = tutorial.standbyText.gameObject.AddComponent<GameObjectAPI>();
            tutorial.button = page.InventoryButton.AddComponent<GameObjectAPI>();
            GameObject exclamation = Quad(standby.gameObject, "Exclamation", -9.5f, -5.5f, -0.05f);
            GuiTexture(exclamation, 1, 1);
            tutorial.exclamation = exclamation.AddComponent<GameObjectAPI>();
            tutorial.foodButton = page._FoodIcon;
            tutorial.foodButtonSelected = page._FoodIcon.transform.FindChild("FoodSelected").gameObject;
            Transform move = standby.transform.FindChild(Buttons.MoveItem.ToString());
            tutorial.moveButton = move.gameObject.AddComponent<GameObjectAPI>();
            tutorial.moveButtonSelected = move.FindChild("MoveSelected").gameObject;
            tutorial.exitButtonShop = inventory.transform.FindChild(Buttons.MainPanel.ToString()).gameObject;
            tutorial.ExitButton = page.ExitButton;
            tutorial.Logo = page.Logo.AddComponent<GameObjectAPI>();
            tutorial.TutorialTexts = TutorialTextIds;
            return tutorial;
        }

        static MenuPage PanelPage(int index)
        {
            MenuPage page = Page(index, "Panel", MenuState.Panel);
            GameObject go = page.gameObject;
            PanelPage panel = go.AddComponent<PanelPage>();
            panel.ShopButton = Btn(go, Buttons.OpenInventory, -11, -7);
            panel.NewItemMarker = GuiTexture(Quad(panel.ShopButton, "NewItemMarker", 1, 1, -0.05f), 1, 1);
            panel.IAPButton = Btn(go, Buttons.IAPMenu, -7, -7);
            panel.ThemesButton = Btn(go, Buttons.ThemesSelector, -3, -7);
            panel.FoodButton = Btn(go, Buttons.Food, 1, -7);
            panel.MoveButton = Btn(go, Buttons.MoveItem, 5, -7);
            panel.CreditsButton = Btn(go, Buttons.News, 11, -7);
            panel._BtnGameCenter = Btn(go, Buttons.GameCenter, 11, 7);
            panel.BuyFullButton = Btn(go, Buttons.DemoBuyGame, 7, 7);
            panel.FoodSelected = Quad(panel.FoodButton, "FoodSelected", 0, 0, -0.05f);
            panel.MoveSelected = Quad(panel.MoveButton, "MoveSelected", 0, 0, -0.05f);

            GameObject news = Child(go, "NewItemsPopup", 0, 3, -0.5f);
            NewItemsPopup newItems = news.AddComponent<NewItemsPopup>();
            newItems.item1 = AddText(Child(news, "Item1", 0, 0.7f), "");
            newItems.item2 = AddText(Child(news, "Item2", 0, -0.7f), "");
            newItems.icon1 = IconSwitcher(news, "Icon1", -5, 0.7f, 7);
            newItems.icon2 = IconSwitcher(news, "Icon2", -5, -0.7f, 7);
            newItems.More = Quad(news, "More", 5, -1.5f);
            panel.NewItemsPopup = news;

            GameObject next = Child(go, "NextItemPopup", 0, -2, -0.5f);
            NextItemPopup nextItem = next.AddComponent<NextItemPopup>();
            nextItem.icon = IconSwitcher(next, "Icon", -5, 0, 7);
            nextItem.InMinutes = NextItemLabel(next, "InMinutes", "Next item in minutes");
            nextItem.InHours = NextItemLabel(next, "InHours", "Next item in hours");
            nextItem.InDays = NextItemLabel(next, "InDays", "Next item in days");
            GameObject bar = Quad(next, "ProgressBar", -2, -1);
            nextItem.ProgressBar = bar.AddComponent<BorderedGUI>();
            nextItem.ProgressBar.Wymiary = new Vector2(0.5f, 0.5f);
            panel.NextItemPopup = next;
            return page;
        }

        // A picture of the words that tell how long until the next item; its placeholder art is
        // the words as text.
        static GameObject NextItemLabel(GameObject popup, string name, string words)
        {
            GameObject label = Quad(popup, name, 0, 1);
            AddText(Child(label, "Text", 0, 0, -0.1f), words);
            return label;
        }

        static MenuPage InventoryPage(int index)
        {
            MenuPage page = Page(index, "Inventory", MenuState.Inventory);
            GameObject go = page.gameObject;
            Btn(go, Buttons.MainPanel, -12, 7);
            // One button per category, in category order (InventoryPage maps them to 0..6).
            Buttons[] categories =
            {
                Buttons.KategoriaRybie, Buttons.KategoriaKamienie, Buttons.KategoriaRosliny, Buttons.KategoriaDriftwood,
                Buttons.KategoriaBackdrops, Buttons.KategoriaZegary, Buttons.KategoriaWraki
            };
            FastGUITextureC[] icons = new FastGUITextureC[categories.Length];
            FastGUITextureC[] newIcons = new FastGUITextureC[categories.Length];
            for (int i = 0; i < categories.Length; i++)
            {
                GameObject button = Btn(go, categories[i], -12, 4.5f - 1.6f * i, 3, 1.4f);
                icons[i] = GuiTexture(button, 3, 1.4f);
                newIcons[i] = GuiTexture(Quad(button, "NewItem", 1.2f, 0.4f, -0.05f), 0.5f, 0.5f);
            }
            Btn(go, Buttons.ChangeName, 4, 7);
            Btn(go, Buttons.Credits, 9, 7);

            // The item list is a root of its own, activated (so started) before the page, because
            // InventoryPage.Start fills it and needs ShopSelector.Start to have run.
            GameObject list = Root("--- Inventory List", PagesX + PageSpacing * index + 2, PagesY, 0);
            list.layer = GuiLayer;
            list.AddComponent<BoxCollider>().size = new Vector3(22, 11, 0.5f);
            ShopSelector selector = list.AddComponent<ShopSelector>();
            selector.ItemPrefab = Prefab("ShopRow", row =>
            {
                row.layer = GuiLayer;
                row.AddComponent<BoxCollider>().size = new Vector3(16, 2, 0.5f);
                ShopItem item = row.AddComponent<ShopItem>();
                item.Status = IconSwitcher(row, "Status", -7, 0, 3);
                item.Name = AddText(Child(row, "Name", 0, 0, -0.1f), "");
            });
            selector.SelectorRoot = Child(list, "Items", 0, 4);
            selector.dy = 2.2f;
            selector.MenuCamera = guiCamera;
            selector.menu_page = page;
            roots.Remove(list);
            roots.Insert(roots.IndexOf(go), list);

            InventoryPage inventory = go.AddComponent<InventoryPage>();
            inventory.Selector = selector;
            inventory.IkonkiKategori = icons;
            inventory.IkonkiKategoriNewItem = newIcons;
            inventory.Points = AddText(Child(go, "Points", -3, 7, -0.1f), "");
            inventory.NextItemFrame = Quad(go, "NextItemFrame", 6, -7);
            inventory.NextItemIcon = IconSwitcher(go, "NextItemIcon", 3, -7, 7);
            inventory.NextItemPoints = AddText(Child(go, "NextItemPoints", 8, -7, -0.1f), "");
            inventory.CheckItLaterText = AddText(Child(go, "CheckItLater", 2, 0, -0.1f), "Nothing here yet. Check it later!").gameObject;
            return page;
        }

        static MenuPage ThemesPage(int index)
        {
            MenuPage page = Page(index, "Themes", MenuState.ThemeSelector);
            GameObject go = page.gameObject;
            Btn(go, Buttons.MainPanel, -12, 7);
            ThemesPage themes = go.AddComponent<ThemesPage>();
            themes.SelectButton = Btn(go, Buttons.SelectTheme, 0, -6);
            themes.MorePoints = Child(go, "MorePoints", 0, -6);
            AddText(Child(themes.MorePoints, "Text", 0, 0, -0.1f), "");
            GameObject carousel = Child(go, "Carousel", 0, 1);
            carousel.AddComponent<BoxCollider>().size = new Vector3(28, 8, 0.5f);
            ThemeSelector selector = carousel.AddComponent<ThemeSelector>();
            selector.ItemPrefab = IconItemPrefab();
            selector.SelectorRoot = Child(carousel, "Items");
            selector.dx = 8;
            selector.MenuCamera = guiCamera;
            selector.ThemesPage = page;
            selector.menu_page = page;
            themes.Selector = selector;
            return page;
        }

        // The points shop ("IAP Shop") and the buy-points page ("Buy Points") share their layout;
        // IAPSelector tells them apart by the page's name.
        static MenuPage IAPPage(int index, string name)
        {
            bool shop = name == "IAP Shop";
            MenuPage page = Page(index, name, shop ? MenuState.IAP : MenuState.BuyPoints);
            GameObject go = page.gameObject;
            Btn(go, Buttons.MainPanel, -12, 7);
            GameObject buy = Btn(go, Buttons.BuyIAP, 0, -6);
            TextMesh buyText = AddText(Child(buy, "Label", 0, 0, -0.1f), "");
            GameObject restore = shop ? Btn(go, Buttons.RestoreTransactions, 10, -6) : Quad(go, "RestoreTransactions", 10, -6);
            GameObject carousel = Child(go, "Carousel", 0, 1);
            carousel.AddComponent<BoxCollider>().size = new Vector3(28, 8, 0.5f);
            IAPSelector selector = carousel.AddComponent<IAPSelector>();
            selector.ItemPrefab = IconItemPrefab();
            selector.SelectorRoot = Child(carousel, "Items");
            selector.dx = 8;
            selector.MenuCamera = guiCamera;
            selector.Page = page;
            selector.menu_page = page;
            if (shop)
            {
                IAPPage iap = go.AddComponent<IAPPage>();
                iap.BuyButton = buy;
                iap.RestoreTransactionsButton = restore;
                iap.BuyButtonText = buyText;
                iap.Selector = selector;
                iap._TapjoyIcon = Tex();
            }
            else
            {
                BuyPointsPage points = go.AddComponent<BuyPointsPage>();
                points.BuyButton = buy;
                points.RestoreTransactionsButton = restore;
                points.BuyButtonText = points.buyButtonText = buyText;
                points.Selector = selector;
                points._TapjoyIcon = Tex();
            }
            return page;
        }

        // A theme or product tile: its icon and the "noAds" badge IAPSelector hides.
        static GameObject IconItemPrefab()
        {
            return Prefab("IconItem", item =>
            {
                item.layer = GuiLayer;
                item.AddComponent<BoxCollider>().size = new Vector3(6, 6, 0.5f);
                item.AddComponent<ThemeItem>().ThemeIcon = Quad(item, "Icon", 0, 0);
                Quad(item, "noAds", 2, -2, -0.05f);
            });
        }

        static MenuPage CreditsPage(int index)
        {
            MenuPage page = Page(index, "Credits", MenuState.Credits);
            GameObject go = page.gameObject;
            Btn(go, Buttons.News, -12, 7);
            CreditsPage credits = go.AddComponent<CreditsPage>();
            credits.SendEmail = Quad(go, "SendEmail", -4, -4);
            credits.Options = Quad(go, "Options", 4, -4);
            CreditsScroll(go);
            return page;
        }

        static MenuPage ExitPage(int index)
        {
            MenuPage page = Page(index, "Exit", MenuState.Exit);
            Btn(page.gameObject, Buttons.Yes, -4, -3);
            Btn(page.gameObject, Buttons.No, 4, -3);
            AddText(Child(page.gameObject, "Question", 0, 3), "Leave the aquarium?");
            return page;
        }

        static MenuPage NewsPage(int index)
        {
            MenuPage page = Page(index, "News", MenuState.News);
            GameObject go = page.gameObject;
            Btn(go, Buttons.MainPanel, -12, 7);
            Buttons[] row = { Buttons.Options, Buttons.Help, Buttons.Credits, Buttons.SendEmail, Buttons.MoreGames, Buttons.OnlineHelp };
            for (int i = 0; i < row.Length; i++)
            {
                Btn(go, row[i], -8 + 4 * i, -7);
            }
            // The news board is a banner button too; its picture comes from the news server.
            IDNews news = go.AddComponent<IDNews>();
            news._Board = Btn(go, Buttons.News_Banner, 0, 1.5f, 20, 9).GetComponent<MeshRenderer>();
            NewsServer(news);
            return page;
        }

        static MenuPage OptionsPage(int index)
        {
            MenuPage page = Page(index, "Options", MenuState.Options);
            GameObject go = page.gameObject;
            Btn(go, Buttons.MainPanel, -12, 7);
            OptionsPage options = go.AddComponent<OptionsPage>();
            options.ClockText = OptionText(go, Buttons.OptionClock, -5, 4);
            options.SoundText = OptionText(go, Buttons.OptionSound, -5, 1);
            options.CameraText = OptionText(go, Buttons.OptionCamera, -5, -2);
            options._BabyModeText = OptionText(go, Buttons.OpionBabyMode, 5, 4);
            options.GooglePlusText = OptionText(go, Buttons.GooglePlus, 5, 1);
            options._iCloudText = OptionText(go, Buttons.iCloud, 5, -2);
            options._iCloudButton = options._iCloudText.transform.parent.gameObject;
            options._iCloudParent = options._iCloudButton.transform;
            options._iCloudLabel = Quad(go, "iCloudLabel", 1, -2);
            options._MaxSize = new Vector2(4, 1);
            options._MaxCharacterSize = 0.3f;
            Localized(go, "Title", 0, 7, "IQ_080", "Options");
            LanguageCarousel(go);
            return page;
        }

        static TextMesh OptionText(GameObject page, Buttons id, float x, float y)
        {
            return AddText(Child(Btn(page, id, x, y, 6, 2), "Text", 0, 0, -0.1f), "");
        }

        static MenuPage HelpPage(int index)
        {
            MenuPage page = Page(index, "Help", MenuState.Help);
            Btn(page.gameObject, Buttons.MainPanel, -12, 7);
            GameObject scroll = Child(page.gameObject, "Scroll", 0, -1);
            scroll.AddComponent<BoxCollider>().size = new Vector3(24, 12, 0.5f);
            HelpScroll help = scroll.AddComponent<HelpScroll>();
            help.MenuCamera = guiCamera;
            help.MaxY = 10;
            help.Scrolled = Quad(scroll, "Text", 0, 0);
            AddText(Child(help.Scrolled, "Lines", 0, 0, -0.1f), "Tap the aquarium to open the menu.");
            return page;
        }

        static MenuPage PhotoPage(int index)
        {
            MenuPage page = Page(index, "PhotoShoot", MenuState.PhotoShoot);
            GameObject go = page.gameObject;
            Btn(go, Buttons.MainPanel, -12, 7);
            Btn(go, Buttons.MakePhoto, 0, -7);
            PhotoShootPage photo = go.AddComponent<PhotoShootPage>();
            photo._MainTankLogo = Quad(go, "MainTankLogo", 10, 7);
            photo._MainTankLogo.SetActive(false);
            photo._ObjectsToAlign = new AlignToScreen[0];
            photo._GuiCamera = guiCamera;
            photo._FrameParent = Child(go, "Frame").transform;
            return page;
        }

        // The baby-mode dialog: a slide-to-unlock bar that fades in under the page shown.
        static DialogBabyModeOnOf BuildBabyDialog(GameObject rig)
        {
            GameObject go = Child(rig, "DialogBabyMode", 0, -6, 0);
            go.layer = DialogLayer;
            go.AddComponent<BoxCollider>().size = new Vector3(12, 2, 0.5f);
            GameObject bar = Quad(go, "Slider", 0, 0);
            GameObject knob = Quad(go, "Knob", -5, 0, -0.05f);
            // Off the dialog layer: DialogManager's ray must find the dialog, which tests the knob.
            knob.layer = 0;
            BoxCollider knobCollider = knob.AddComponent<BoxCollider>();
            knobCollider.size = new Vector3(2, 2, 0.5f);
            DialogBabyModeOnOf dialog = go.AddComponent<DialogBabyModeOnOf>();
            DialogFadeInOut fade = go.AddComponent<DialogFadeInOut>();
            MeshRenderer label = Localized(go, "Label", 0, 1.5f, "IQ_081", "Slide to turn baby mode off").renderer as MeshRenderer;
            fade._Renderers = new MeshRenderer[] { bar.GetComponent<MeshRenderer>(), knob.GetComponent<MeshRenderer>(), label };
            fade._Animation = AnimationCurve.Linear(0, 0, 1, 1);
            dialog._DialogInOut = fade;
            dialog._Buttons = new Collider[] { knobCollider };
            dialog._ButtonSlider = knob.transform;
            dialog._Slider = bar.transform;
            dialog._MinDeltaX = 0;
            dialog._MaxDeltaX = 10;
            dialog._HideAfterTime = true;
            dialog._GUICamera = guiCamera;
            return dialog;
        }

        // The "+N points" popup GameMenu spawns; its clip emits, then removes it.
        static GameObject PointsPopupPrefab()
        {
            return Prefab("PointsPopup", go =>
            {
                PointsPopup popup = go.AddComponent<PointsPopup>();
                popup.Text = AddText(Child(go, "Text", 0, 0, -0.6f), "");
                popup.Emiter = go.AddComponent<ParticleEmitter>();
                Animation animation = go.AddComponent<Animation>();
                AnimationClip clip = Clip(animation, "PointsPopup", 2.0f, "Kill");
                AnimationEvent emit = new AnimationEvent();
                emit.functionName = "Emit";
                emit.time = 0.1f;
                clip.AddEvent(emit);
                animation.clip = clip;
                animation.playAutomatically = true;
            });
        }

        // The localization manager, with a font and a texture page for each language (English
        // keeps each text's own); the texts come from the tables under src/Resources.
        static void BuildLocalization()
        {
            LocalizationManager localization = Root("LocalizationManager").AddComponent<LocalizationManager>();
            System.Array languages = System.Enum.GetValues(typeof(LocalizationManager.ELanguageID));
            localization._LanguagesData = new LocalizationManager.LanguageData[languages.Length];
            for (int i = 0; i < languages.Length; i++)
            {
                LocalizationManager.LanguageData data = new LocalizationManager.LanguageData();
                data._LanguageID = (LocalizationManager.ELanguageID)languages.GetValue(i);
                data._Font = new Font(data._LanguageID.ToString());
                data._TexturePage = new Texture2D[] { Tex() };
                localization._LanguagesData[i] = data;
            }
        }

        // A text typed in English in the scene, kept in the selected language by LocalizationTextMesh.
        static TextMesh Localized(GameObject parent, string name, float x, float y, string id, string english)
        {
            TextMesh text = AddText(Child(parent, name, x, y, -0.1f), english);
            LocalizationTextMesh localized = text.gameObject.AddComponent<LocalizationTextMesh>();
            localized._TextMesh = text;
            localized._TextID = id;
            localized._MaxSize = new Vector3(10, 1.2f, 0);
            localized._MaxCharacterSize = 0.3f;
            return text;
        }

        // The tank's bubbling: a looped sound that Bubbles plays or stops as the option says.
        static void BuildBubbles()
        {
            GameObject go = Root("Bubbles", 0, 3, 35);
            AudioSource sound = go.AddComponent<AudioSource>();
            sound.clip = new AudioClip();
            sound.clip.length = 4;
            sound.loop = true;
            go.AddComponent<Bubbles>();
            // Shaking the phone makes bubbles; the light starts 3 s after the level.
            Shaker shaker = go.AddComponent<Shaker>();
            shaker.Light = Child(go, "ShakeLight").AddComponent<ParticleEmitter>();
            shaker.Bubbles = Child(go, "ShakeBubbles").AddComponent<ParticleEmitter>();
        }

        // The options page's language carousel: an icon per language in the enum's order, 4 units
        // apart, under a caption drawn as an image in each language.
        static void LanguageCarousel(GameObject page)
        {
            GameObject carousel = Child(page, "Languages", 0, -5.5f);
            BoxCollider box = carousel.AddComponent<BoxCollider>();
            box.size = new Vector3(24, 3, 0.5f);
            LanguageSelector selector = carousel.AddComponent<LanguageSelector>();
            System.Array languages = System.Enum.GetValues(typeof(LocalizationManager.ELanguageID));
            selector._LanguageIcons = new LanguageSelector.LanguageIcon[languages.Length];
            for (int i = 0; i < languages.Length; i++)
            {
                selector._LanguageIcons[i] = new LanguageSelector.LanguageIcon();
                selector._LanguageIcons[i]._LanguageID = (LocalizationManager.ELanguageID)languages.GetValue(i);
                selector._LanguageIcons[i]._Icon = Quad(carousel, "Icon " + languages.GetValue(i), 4 * i, 0).transform;
            }
            selector._ItemDistance = 4;
            selector._GUICamera = guiCamera;
            selector._DialogCollider = box;
            selector._AnimAutoMove = AnimationCurve.Linear(0, 0, 1, 1);
            Quad(page, "LanguageCaption", 0, -3.8f).AddComponent<LocalizationTexture>()._TextID = "IQ_082";
        }

        // The credits: a text that scrolls when dragged.
        static void CreditsScroll(GameObject page)
        {
            GameObject scroll = Child(page, "Scroll", 0, 0.5f);
            scroll.AddComponent<BoxCollider>().size = new Vector3(24, 10, 0.5f);
            VerticalScroll credits = scroll.AddComponent<VerticalScroll>();
            credits.MenuCamera = guiCamera;
            credits.MaxY = 10;
            credits.Scrolled = Quad(scroll, "Text", 0, 0);
            AddText(Child(credits.Scrolled, "Lines", 0, 0, -0.1f), "Thanks for playing!");
        }

        // The news server is a setting pointing at this machine (AQUARIUM_NEWS, by default
        // http://127.0.0.1:8080/); it serves the news version, the board's image and its link.
        static void NewsServer(IDNews news)
        {
            string server = System.Environment.GetEnvironmentVariable("AQUARIUM_NEWS");
            server = string.IsNullOrEmpty(server) ? "http://127.0.0.1:8080/" : server.TrimEnd('/') + "/";
            news._AndroidNewsVersionAdress = server + "version.txt";
            news._TextureAdressAndroid = server + "board.png";
            news._AndroidLink = server + "link.txt";
        }

        // ----- small builders -----

        static GameObject Root(string name, float x = 0, float y = 0, float z = 0)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            go.transform.position = new Vector3(x, y, z);
            roots.Add(go);
            return go;
        }

        static GameObject Child(GameObject parent, string name, float x = 0, float y = 0, float z = 0)
        {
            GameObject go = new GameObject(name);
            go.layer = parent.layer;
            go.transform.parent = parent.transform;
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        // An asset built inactive (no Awake) and handed to the engine as a prefab.
        static GameObject Prefab(string name, System.Action<GameObject> build)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            build(go);
            return Engine.MakePrefab(go);
        }

        static Material Mat(Color color)
        {
            Material material = new Material(shader);
            material.SetColor("_Color", color);
            return material;
        }

        static Texture2D Tex()
        {
            return new Texture2D(2, 2, TextureFormat.ARGB32, false);
        }

        static Texture2D[] Texs(int count)
        {
            Texture2D[] textures = new Texture2D[count];
            for (int i = 0; i < count; i++)
            {
                textures[i] = Tex();
            }
            return textures;
        }

        // Blank art: a mesh and a renderer with a plain material of its own.
        static MeshRenderer Quad(GameObject go)
        {
            go.AddComponent<MeshFilter>();
            MeshRenderer renderer = go.AddComponent<MeshRenderer>();
            renderer.material = Mat(Color.white);
            return renderer;
        }

        static GameObject Quad(GameObject parent, string name, float x, float y, float z = 0)
        {
            GameObject go = Child(parent, name, x, y, z);
            Quad(go);
            return go;
        }

        static FastGUITextureC GuiTexture(GameObject quad, float width, float height)
        {
            FastGUITextureC texture = quad.AddComponent<FastGUITextureC>();
            texture.Zaczepienie = FastGUITextureC.eZaczepienie.Center;
            texture.Wymiary = new Vector2(width, height);
            texture.UvWidth = Vector2.one;
            return texture;
        }

        static GUIIconSwitcher IconSwitcher(GameObject parent, string name, float x, float y, int icons)
        {
            GameObject go = Quad(parent, name, x, y, -0.05f);
            GuiTexture(go, 1, 1);
            GUIIconSwitcher switcher = go.AddComponent<GUIIconSwitcher>();
            switcher.IconsStartUV = new Vector2[icons];
            for (int i = 0; i < icons; i++)
            {
                switcher.IconsStartUV[i] = new Vector2(i / (float)icons, 0);
            }
            return switcher;
        }

        static TextMesh AddText(GameObject go, string text)
        {
            go.AddComponent<MeshRenderer>().material = Mat(Color.white);
            TextMesh mesh = go.AddComponent<TextMesh>();
            mesh.text = text;
            mesh.anchor = TextAnchor.MiddleCenter;
            mesh.characterSize = 0.3f;
            return mesh;
        }

        // A GUI button: blank art, a collider on the GUI layer and the Button with its id.
        static GameObject Btn(GameObject page, Buttons id, float x, float y, float width = 3, float height = 2)
        {
            GameObject go = Quad(page, id.ToString(), x, y);
            go.layer = GuiLayer;
            go.AddComponent<BoxCollider>().size = new Vector3(width, height, 0.5f);
            go.AddComponent<Button>().ButtonID = id;
            return go;
        }

        static AnimationClip Clip(Animation animation, string name, float length, string endEvent = null)
        {
            AnimationClip clip = new AnimationClip();
            clip.name = name;
            clip.length = length;
            if (endEvent != null)
            {
                AnimationEvent end = new AnimationEvent();
                end.functionName = endEvent;
                end.time = length;
                clip.AddEvent(end);
            }
            animation.AddClip(clip, name);
            return clip;
        }
    }
}
