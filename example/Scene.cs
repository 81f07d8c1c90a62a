// The game's scene, built in code from the real classes as the editor's scene would hold them.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the references the host reads after Build has filled them.
/// </summary>
public class Scene
{
    /// <summary>
    /// Every host frame advances 0.02 seconds, so 50 frames make one second.
    /// </summary>
    public const float DeltaTime = 0.02f;

    public Player player;
    public Transform camera;
    public Recorder recorder1, recorder2;
    public Transform chair, tv, squirrelTree, magicTree, marker;
    public Waypoints path;
    public Squirrel squirrel;
    public Slider slider;
    public UIManager ui;
    public PreviewUI preview;
    public GameManager game;

    /// <summary>
    /// LayerMask.NameToLayer registers a new layer name on first use, so "terrain" and "tree" get
    /// indices in the order they first appear. Because the parent is set before the position, the
    /// given position is a world position even under a parent.
    /// </summary>
    static GameObject Make(string name, Vector3 position, Transform parent = null, string tag = "Untagged", string layer = "Default")
    {
        var go = new GameObject(name) { tag = tag, layer = LayerMask.NameToLayer(layer) };
        go.transform.SetParent(parent, false);
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// The center is an offset from the object's position, and size is the full extent. For
    /// example, center (0, 0.9, 0) with size (0.4, 1.8, 0.4) spans y 0 to 1.8 above the object.
    /// </summary>
    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size)
    {
        var box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        return box;
    }

    static LocalizedTMpro Text(string name)
    {
        // Text objects are created at the origin with no parent, not under the canvas.
        var go = Make(name, Vector3.zero);
        go.AddComponent<TextMeshProUGUI>();
        return go.AddComponent<LocalizedTMpro>();
    }

    // A recorder on a tripod, 1.8 high, with the view it films on a child.
    Recorder MakeRecorder(string name, Vector3 position, string texture, bool lookatMagicTree)
    {
        // Tagged "Recorder". The box stands on the ground from y 0 to 1.8.
        var go = Make(name, position, null, "Recorder");
        Box(go, new Vector3(0, 0.9f, 0), new Vector3(0.4f, 1.8f, 0.4f));
        go.AddComponent<AudioSource>();
        var recorder = go.AddComponent<Recorder>();
        recorder.connectedTexture = new Texture { name = texture };
        recorder.lookatMagicTree = lookatMagicTree;
        // The view sits 1.6 above the recorder's base. Its MouseLook keeps the default of both
        // axes.
        Make("View", position + new Vector3(0, 1.6f, 0), go.transform).AddComponent<MouseLook>();
        return recorder;
    }

    static Waypoint Point(string name, Vector3 position, Transform parent, Transform tree = null)
    {
        var point = Make(name, position, parent).AddComponent<Waypoint>();
        point.tree = tree;
        return point;
    }

    // Builds the scene on a cleared engine and runs its first frame (Awake, Start, Update).
    public static Scene Build()
    {
        // Clearing first means a second Build starts with no objects, held keys, played sounds or
        // gizmo lines left over from an earlier scene.
        Engine.Clear();
        var s = new Scene();
        // The terrain box covers 400 by 400 with its top face at y 0 (center -5, height 10), on
        // the "terrain" layer.
        Box(Make("Terrain", Vector3.zero, null, "Untagged", "terrain"), new Vector3(0, -5, 0), new Vector3(400, 10, 400));

        var playerObject = Make("Player", new Vector3(0, 1, 0));
        playerObject.AddComponent<FirstPersonDrifter>();
        // The player body turns only with "Mouse X" (yaw), and the camera below turns only with
        // "Mouse Y" (pitch).
        playerObject.AddComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseX;
        // At world y 1.7, that is 0.7 above the player. The MainCamera tag is what lets
        // Camera.main find it.
        var cameraObject = Make("Camera", new Vector3(0, 1.7f, 0), playerObject.transform, "MainCamera");
        cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseY;
        s.camera = cameraObject.transform;
        // The spot under the camera where a held recorder is placed, turned -10 degrees about y.
        var placeholder = Make("RecorderPlaceholder", new Vector3(0.4f, 1.3f, 0.6f), s.camera).transform;
        placeholder.localEulerAngles = new Vector3(0, -10, 0);
        s.player = playerObject.AddComponent<Player>();
        s.player.recorderPlaceholder = placeholder;
        s.player.radius = 3f;
        s.player.dropDistance = 1.5f;
        s.player.pickupSpeed = 0.5f;
        s.player.sitSpeed = 2f;
        s.player.sitHeight = 0.8f;
        s.player.textcolor1 = Color.white;
        s.player.textcolor2 = new Color(1, 0.8f, 0);

        // Only recorder2 has lookatMagicTree set.
        s.recorder1 = s.MakeRecorder("Recorder1", new Vector3(0, 0, 2), "Recorder1View", false);
        s.recorder2 = s.MakeRecorder("Recorder2", new Vector3(3, 0, -2), "Recorder2View", true);
        s.chair = Make("Chair", new Vector3(3, 0, 0), null, "Chair").transform;
        Box(s.chair.gameObject, new Vector3(0, 0.9f, 0), new Vector3(0.8f, 1.8f, 0.8f));
        s.tv = Make("TV", new Vector3(-3, 0, 0), null, "tv").transform;
        Box(s.tv.gameObject, new Vector3(0, 1.2f, 0), new Vector3(0.3f, 1.2f, 1.2f));

        // The path: the squirrel tree, plain waypoints, then the magic tree, in child order.
        var trunk = new Vector3(0.8f, 40, 0.8f);
        s.path = Make("Path", Vector3.zero).AddComponent<Waypoints>();
        // The squirrel tree holds a Model that contains a second Model. Only the inner one has the
        // collider on the "tree" layer, and both are tagged SquirrelTree.
        s.squirrelTree = Make("SquirrelTree", new Vector3(8, 0, 20), s.path.transform).transform;
        var model = Make("Model", new Vector3(8, 0, 20), s.squirrelTree, "SquirrelTree");
        // With center 20 and height 40, each trunk spans y 0 to 40.
        Box(Make("Model", new Vector3(8, 0, 20), model.transform, "SquirrelTree", "tree"), new Vector3(0, 20, 0), trunk);
        Point("Start", new Vector3(8, 0, 20), s.squirrelTree, s.squirrelTree);
        // The only waypoint placed off the ground, 3 up, and the only one with snaptoFloor set.
        Point("Waypoint1", new Vector3(10, 3, 16), s.path.transform).snaptoFloor = true;
        Point("Waypoint2", new Vector3(16, 0.5f, 15), s.path.transform);
        s.marker = Make("Marker", new Vector3(17, 0.5f, 12)).transform;
        // Marker lies outside the path hierarchy. This waypoint takes its position from that
        // marker.
        Point("Waypoint3", new Vector3(16, 0.5f, 11), s.path.transform).copyPositionFrom = s.marker;
        // Unlike the squirrel tree, the magic tree's own object carries the tag, the "tree" layer
        // and the collider. Its End waypoint is a child.
        s.magicTree = Make("MagicTree", new Vector3(13, 0, 10), s.path.transform, "MagicTree", "tree").transform;
        Box(s.magicTree.gameObject, new Vector3(0, 20, 0), trunk);
        Point("End", new Vector3(13, 0, 10), s.magicTree, s.magicTree);

        // The squirrel starts at the squirrel tree's position.
        var squirrelObject = Make("Squirrel", new Vector3(8, 0, 20));
        s.squirrel = squirrelObject.AddComponent<Squirrel>();
        s.squirrel.animator = squirrelObject.AddComponent<Animator>();
        s.squirrel.speed = 4f;
        // timetest sits on the same object as Squirrel because it finds it with GetComponent.
        squirrelObject.AddComponent<timetest>();

        var canvas = Make("Canvas", Vector3.zero).transform;
        var fade = Make("FadeScreen", Vector3.zero, canvas);
        fade.AddComponent<Image>();
        var aim = Make("AimOverlay", Vector3.zero, canvas);
        s.ui = Make("UIManager", Vector3.zero, canvas).AddComponent<UIManager>();
        s.ui.bottomText = Text("BottomText");
        s.ui.bottomSubText = Text("BottomSubText");
        s.ui.mainText = Text("MainText");
        s.ui.fadeScreen = fade.AddComponent<CanvasGroup>();
        s.ui.aimOverlay = aim.AddComponent<CanvasGroup>();
        var previewObject = Make("Preview", Vector3.zero, canvas);
        previewObject.AddComponent<CanvasGroup>();
        previewObject.AddComponent<RawImage>();
        s.preview = previewObject.AddComponent<PreviewUI>();
        var sliderObject = Make("Slider", Vector3.zero, canvas);
        s.slider = sliderObject.AddComponent<Slider>();
        var sliderTest = sliderObject.AddComponent<slidertest>();
        sliderTest.totalTime = 10f;
        // The slider clamps to 0..1 and fires only when its value actually changes, so setting the
        // same value twice calls SetProgress once.
        s.slider.onValueChanged.AddListener(sliderTest.SetProgress);

        var managers = Make("Managers", Vector3.zero);
        var sound = managers.AddComponent<SoundManager>();
        // The host prints these clip names when they are played.
        sound.pickup = new AudioClip { name = "pickup" };
        sound.drop = new AudioClip { name = "drop" };
        s.game = managers.AddComponent<GameManager>();
        // Path and squirrel are assigned before the first frame, because GameManager.Start calls
        // squirrel.Stop.
        s.game.path = s.path;
        s.game.squirrel = s.squirrel;

        // This one frame runs Awake on every component, then Start, then one Update, each with a
        // 0.02 delta. The host prints only after that.
        Engine.Frame(DeltaTime);
        return s;
    }
}
