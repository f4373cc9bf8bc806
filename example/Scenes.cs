// The game's scenes, built in code the way their scene files would lay them out.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// A Bundles folder beside the executable, handed to the lobby's slot list and to the
    /// LobbyController of Lobby and TournamentInfo.
    /// </summary>
    public static readonly string BundleStore = Path.Combine(AppContext.BaseDirectory, "Bundles");

    public static void Register()
    {
        Application.bundleIdentifier = "com.example.slots";
        // UpdateControllerScript parses this as a System.Version and compares it with the server
        // minimums.
        Application.version = "1.0";

        Engine.RegisterScene("FirstScene", () => Script<FirstSceneScript>());
        // Loading's fields are filled with no parent, so its views sit at the scene root.
        Engine.RegisterScene("Loading", () => Fill(Script<LoadingSceneScript>(), null));
        Engine.RegisterScene("InetNotAvaible", () => Script<InetNotAvaibleScript>());
        Engine.RegisterScene("Lobby", Lobby);
        Engine.RegisterScene("LoadingAssetBundleScene", LoadingAssetBundleScene);
        Engine.RegisterScene("TournamentsMenu", TournamentsMenu);
        Engine.RegisterScene("TournamentInfo", TournamentInfo);
    }

    // -------------------------------------------------------------------- //
    static T Script<T>() where T : MonoBehaviour
    {
        // Each scene gets one MainCamera if none exists; LoadingSceneScript.Start looks it up by
        // that name to set its aspect.
        if (!GameObject.Find("MainCamera"))
            new GameObject("MainCamera").AddComponent<Camera>();
        return new GameObject(typeof(T).Name).AddComponent<T>();
    }

    static GameObject Child(Transform _Parent, string _Name)
    {
        GameObject Child = new GameObject(_Name);
        Child.transform.SetParent(_Parent);
        return Child;
    }

    /// <summary>
    /// A type counts as a game script when it comes from the same assembly as UserManager.
    /// </summary>
    static bool IsGameScript(Type _Type) => _Type.Assembly == typeof(UserManager).Assembly;

    // Fills the script's empty inspector fields (only those named, when names are given); views go
    // under the parent, game scripts already in the scene are reused, new ones sit at the root.
    public static void Fill(Component _Script, Transform _Parent, params string[] _Only)
    {
        foreach (FieldInfo Field in _Script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Hidden fields are skipped, so they stay for Init methods to set. Value-type fields
            // box to non-null and keep their defaults. Already filled fields are skipped, which
            // lets repeated Fill calls on one script fill only what is left.
            if (Field.IsDefined(typeof(HideInInspectorAttribute)) || Field.GetValue(_Script) != null || (_Only.Length > 0 && !_Only.Contains(Field.Name)))
                continue;
            Type Type = Field.FieldType;
            // The branches below are tried in order: string, sprite or clip, list, view object,
            // existing game script or Camera, "Base" prefab, new component. Any other type is set
            // to null.
            object Value = null;
            if (Type == typeof(string))
                Value = "";
            else if (Type == typeof(Sprite) || Type == typeof(AudioClip))
                Value = Placeholder(Type, Field.Name);
            else if (typeof(IList).IsAssignableFrom(Type))
                Value = Activator.CreateInstance(Type);
            else if (Type == typeof(GameObject) || Type == typeof(Transform) || Type == typeof(RectTransform))
            {
                // A view is an Image child named after the field, carrying a placeholder sprite of
                // the same name.
                Image Panel = Child(_Parent, Field.Name).AddComponent<Image>();
                Panel.sprite = (Sprite)Placeholder(typeof(Sprite), Field.Name);
                Value = Type == typeof(GameObject) ? Panel.gameObject : Panel.transform;
            }
            else if ((IsGameScript(Type) || Type == typeof(Camera)) && UnityEngine.Object.FindObjectOfType(Type) is Component Found)
                Value = Found;
            else if (Field.Name.EndsWith("Base"))
            {
                // A prefab: a template outside the scene.
                Component Prefab = Child(null, Field.Name).AddComponent(Type);
                // The prefab's own views go under the prefab. It is then deactivated so only
                // copies made with Instantiate appear.
                Fill(Prefab, Prefab.transform);
                Prefab.gameObject.SetActive(false);
                Value = Prefab;
            }
            else if (typeof(Component).IsAssignableFrom(Type))
            {
                // A new game script sits at the root and is filled with views under the same
                // parent. Later fields of that type then find it through FindObjectOfType.
                Component Added = Child(IsGameScript(Type) ? null : _Parent, Field.Name).AddComponent(Type);
                if (Added is ScrollRect Scroll)
                    Scroll.content = (RectTransform)Child(Scroll.transform, "Content").transform;
                if (IsGameScript(Type))
                    Fill(Added, _Parent);
                Value = Added;
            }
            Field.SetValue(_Script, Value);
        }
    }

    static UnityEngine.Object Placeholder(Type _Type, string _Name)
    {
        // Creates a Sprite or AudioClip with its parameterless constructor, named after the field
        // so name lookups can match it.
        UnityEngine.Object Blank = (UnityEngine.Object)Activator.CreateInstance(_Type);
        Blank.name = _Name;
        return Blank;
    }

    static void SetSlots(LobbyControllerScript _Lobby)
    {
        _Lobby.AssetBundleStore = BundleStore;
        _Lobby.Slot1_AssetBundleName = "slot1";
        _Lobby.Slot1_SceneName = "Slot1";
        _Lobby.Slot2_AssetBundleName = "slot2";
        _Lobby.Slot2_SceneName = "Slot2";
    }

    // -------------------------------------------------------------------- //
    static void Lobby()
    {
        MenuControllerScript Menu = Script<MenuControllerScript>();
        Menu.ShowDebugPanel = true;
        // Creates the root panels first, because the calls below pass them as parents for the
        // views inside each panel. The last call fills the remaining fields under the menu itself.
        Fill(Menu, Menu.transform, "SlotsRootObject", "LeaderboardRootObject", "TournamentsHistoryRootObject", "TournamentSelectRootObject",
            "NeedLoginFacebookRootObject", "NeedInternelConnectionPanel", "DebugRootObject", "FavoritesgRootObject", "AvatarObject");
        Fill(Menu, Menu.SlotsRootObject, "SelectedSlotText", "SelectedSlotImage", "PlayButton", "TournamentPlayButton", "UnlockButton", "UnlockText", "SlotsController");
        Fill(Menu, Menu.FavoritesgRootObject, "SelectedSlotFavoritesText", "SelectedSlotFavoritesImage", "PlayFavoritesButton", "TournamentFavoritesPlayButton", "FavoritesController");
        Fill(Menu, Menu.TournamentSelectRootObject, "SelectedSlotInTournamentText", "SelectedSlotInTournamentImage", "TournamentSelectController");
        Fill(Menu, Menu.LeaderboardRootObject, "LeaderboardController");
        Fill(Menu, Menu.TournamentsHistoryRootObject, "TournamentHistoryController");
        Fill(Menu, Menu.DebugRootObject, "DebugController");
        Fill(Menu, Menu.AvatarObject.transform, "AvatarImage", "AvatarText");
        Fill(Menu, Menu.transform);

        BuildPreviewImageScript Slots = Menu.SlotsController;
        Slots.AssetBundleStore = BundleStore;
        // The first ';' field of each SlotStore line names a placeholder sprite. This matches the
        // Name that FindIconImageInPreviewImageList looks up.
        foreach (string Line in Resources.Load<TextAsset>("SlotStore").text.Split('\n', StringSplitOptions.RemoveEmptyEntries))
            Slots.PreviewImageList.Add((Sprite)Placeholder(typeof(Sprite), Line.Split(';')[0]));
        // The favorite buttons shown on the favorites tab are moved under its root.
        Slots.FavoritesOffFavoriteButton.transform.SetParent(Menu.FavoritesgRootObject);
        Slots.FavoritesOnFavoriteButton.transform.SetParent(Menu.FavoritesgRootObject);

        SetSlots(Menu.LobbyController);
        Menu.DarkPanel.SetActive(false);
        // The update text is moved into the update panel, which starts hidden until CheckVersion
        // shows it.
        Menu.UpdateController.UpdateText.transform.SetParent(Menu.UpdateController.UpdatePanel.transform);
        Menu.UpdateController.UpdatePanel.SetActive(false);
    }

    static void LoadingAssetBundleScene()
    {
        LoaderScript Loader = Script<LoaderScript>();
        // RootObject is created before Fill, so the loader's views are placed under it.
        Loader.RootObject = new GameObject("RootObject");
        Fill(Loader, Loader.RootObject.transform);
        Loader.MessageText.gameObject.SetActive(false);
    }

    static void TournamentsMenu()
    {
        CTournamentsMenu Menu = Script<CTournamentsMenu>();
        Menu.gameObject.AddComponent<AudioSource>();
        // The four group toggles and four pages are created here. Fill then skips these lists
        // because they are no longer null.
        Menu.TournamentTypeButtons = Enumerable.Range(1, 4).Select(i => Child(Menu.transform, "Group" + i).AddComponent<Toggle>()).ToList();
        Menu.TournamentPages = Enumerable.Range(1, 4).Select(i => (RectTransform)Child(Menu.transform, "Page" + i).transform).ToList();
        Fill(Menu, Menu.transform);
    }

    static void TournamentInfo()
    {
        CTournamentInfo Info = Script<CTournamentInfo>();
        Info.gameObject.AddComponent<AudioSource>();
        Fill(Info, Info.transform);
        SetSlots(Info.LobbyController);
        Info.NotEnoughCreditPanel.SetActive(false);
    }
}
