// The host's part, in Unity's place: builds in code the objects that the game's scene holds, with
// their fields set as the scene sets them. The game's own logic stays in src/.
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code the objects the game expects, wires their fields, and keeps those that Program
/// reports on in static fields; build must come before start.
/// </summary>
public static class Scene
{
    public static GameObject player, mainCamera, targetBox, previewBox, world, goblin, skellie, debugText;
    public static Material terrain;

    /// <summary>
    /// Creates the object with its components, then parents it; the stub's SetParent keeps world
    /// position, so a localPosition set afterwards is what places a child relative to its parent.
    /// </summary>
    static GameObject make(string name, GameObject parent, params Type[] types)
    {
        GameObject o = new GameObject(name, types);
        if (parent != null) o.transform.SetParent(parent.transform);
        return o;
    }

    /// <summary>
    /// RectTransform goes in at creation so it takes the place of the plain Transform; the other
    /// types are added after it.
    /// </summary>
    static GameObject ui(string name, GameObject parent, params Type[] types)
    {
        GameObject o = make(name, parent, typeof(RectTransform));
        foreach (Type t in types) o.AddComponent(t);
        return o;
    }

    public static void build()
    {
        // The player is made first so the camera can be its child, sitting 1.5 above the player's
        // origin.
        player = make("Player", null, typeof(EntityRegister));
        player.GetComponent<EntityRegister>().isPlayer = true;
        mainCamera = make("Main Camera", player, typeof(Camera));
        mainCamera.transform.localPosition = new Vector3(0, 1.5f, 0);
        GameObject reticle = make("Reticle", null);
        targetBox = make("TargetBox", null, typeof(IntegerPosition));
        // The preview box moves with the camera, 0.6 right, 0.4 down and 1 ahead in the camera's
        // own space.
        previewBox = make("PreviewBox", mainCamera, typeof(MeshFilter), typeof(Renderer), typeof(TerrainShaderChangeSubscriber));
        previewBox.transform.localPosition = new Vector3(0.6f, -0.4f, 1);
        // MouseLook is added after the reticle and both boxes exist so its fields can point at
        // them; all of them are set before start runs the first frame.
        MouseLook look = mainCamera.AddComponent<MouseLook>();
        look.targetRecticle = reticle;
        look.targetingBox = targetBox;
        look.previewBox = previewBox;

        // One material object is both the world's atlasMaterial and the terrain that Program
        // reports on, so changes the game makes to it show in the status.
        terrain = new Material { name = "Terrain" };
        terrain.SetColor("_Color2", new Color(1f, 0.85f, 0.6f));
        // The chunk is built inactive and handed over as prefab; Object.Instantiate copies
        // activeSelf, so any clone of it starts inactive too.
        GameObject chunk = make("Chunk", null, typeof(MeshFilter), typeof(Renderer));
        chunk.SetActive(false);
        world = make("World", null);
        MainWorldScript script = world.AddComponent<MainWorldScript>();
        script.prefab = chunk;
        script.atlasMaterial = terrain;
        script.mainCamera = mainCamera.transform;
        script.mainObject = player.transform;

        // Each monster's register gets the Animation and the Renderers of its own object; the
        // monsters stay inactive until start places them.
        goblin = monster("Goblin", "GoblinSkin", typeof(EntityGoblinRegister));
        EntityGoblinRegister goblinRegister = goblin.GetComponent<EntityGoblinRegister>();
        goblinRegister.optAnimation = goblin.GetComponent<Animation>();
        goblinRegister.optMaterial = goblin.GetComponents<Renderer>();
        skellie = monster("Skellie", "SkellieBones", typeof(EntitySkellieRegister));
        EntitySkellieRegister skellieRegister = skellie.GetComponent<EntitySkellieRegister>();
        skellieRegister.optAnimation = skellie.GetComponent<Animation>();
        skellieRegister.optMaterial = skellie.GetComponents<Renderer>();

        // Links the TextDebugger to the Text on the same object.
        debugText = make("DebugText", null, typeof(Text), typeof(TextDebugger));
        debugText.GetComponent<TextDebugger>().text = debugText.GetComponent<Text>();

        // Panels start hidden; each button's sceneName is passed as given, "MainScene" for Play
        // and "quit" for Quit.
        GameObject menu = panel("mainmenu");
        button("Play", menu, "MainScene");
        button("Quit", menu, "quit");

        // The slot collection is named "player"; Slot1 and Slot2 get slotType 0 and Slot3 gets 1.
        GameObject inventory = panel("inventory", typeof(UIInventory), typeof(UISlotCollection));
        inventory.GetComponent<UISlotCollection>().slotName = "player";
        GameObject slot1 = slot("Slot1", inventory, 0);
        slot("Slot2", inventory, 0);
        slot("Slot3", inventory, 1);
        // The tooltip is a child of Slot1, starts inactive and is handed to Slot1's MouseHover as
        // its toggleGameObject.
        GameObject tooltip = ui("Tooltip", slot1, typeof(Text));
        tooltip.GetComponent<Text>().text = "Drag items between slots";
        tooltip.SetActive(false);
        slot1.AddComponent(typeof(MouseHover));
        slot1.GetComponent<MouseHover>().toggleGameObject = tooltip;
        // Carry is a bare UI object under the inventory, given to Item1 as its carryObject; Item1
        // itself starts inside Slot1.
        GameObject carry = ui("Carry", inventory);
        ui("Item1", slot1, typeof(Image), typeof(UIInventoryItem)).GetComponent<UIInventoryItem>().carryObject = carry.transform;

        panel("magic");

        // The side panel is not a subscribed panel; its arrow starts with the left sprite, and a
        // click calls Rollout on the side panel's PanelRollout.
        GameObject side = ui("SidePanel", null, typeof(PanelRollout));
        GameObject arrow = ui("RolloutButton", side, typeof(Image), typeof(Button));
        PanelRollout rollout = side.GetComponent<PanelRollout>();
        rollout.panel = (RectTransform)side.transform;
        rollout.button = arrow.GetComponent<Image>();
        rollout.image_left = new Sprite { name = "arrow_left" };
        rollout.image_right = new Sprite { name = "arrow_right" };
        arrow.GetComponent<Image>().sprite = rollout.image_left;
        arrow.GetComponent<Button>().onClick.AddListener(rollout.Rollout);
    }

    /// <summary>
    /// Runs the first frame (the scene's OnEnable and Start), then lets the monsters in a few
    /// blocks from where the world placed the player; they start on the next frame.
    /// </summary>
    public static void start(float deltaTime)
    {
        // The first frame runs before the monsters are placed, so their offsets add to wherever it
        // left the player: with the player at (8, 40, 8) the goblin goes to (11, 40, 8) and the
        // skellie to (4, 40, 10). Being inactive until now, the monsters took no part in that
        // frame.
        Host.frame(deltaTime);
        goblin.transform.position = player.transform.position + new Vector3(3, 0, 0);
        skellie.transform.position = player.transform.position + new Vector3(-4, 0, 2);
        goblin.SetActive(true);
        skellie.SetActive(true);
    }

    static GameObject monster(string name, string material, Type register)
    {
        // Each monster's renderer gets its own new named Material, so the two never share one.
        GameObject o = make(name, null, typeof(Animation), typeof(Renderer), register);
        o.GetComponent<Renderer>().sharedMaterial = new Material { name = material };
        o.SetActive(false);
        return o;
    }

    static GameObject panel(string name, params Type[] types)
    {
        // A hidden panel: alpha 0, not interactable and blocking no raycasts; UIName is the
        // object's name, such as "inventory".
        GameObject o = ui(name, null, typeof(CanvasGroup), typeof(UIPanelSubscribe));
        foreach (Type t in types) o.AddComponent(t);
        CanvasGroup group = o.GetComponent<CanvasGroup>();
        group.alpha = 0;
        group.interactable = false;
        group.blocksRaycasts = false;
        o.GetComponent<UIPanelSubscribe>().UIName = name;
        return o;
    }

    static void button(string name, GameObject parent, string sceneName)
    {
        // The button's text equals its name, and its hover colour change lists the button itself
        // among colorChangeGameObjects.
        GameObject o = ui(name, parent, typeof(Image), typeof(Text), typeof(Button), typeof(LoadSceneScript), typeof(MouseHoverColorChange));
        o.GetComponent<Text>().text = name;
        o.GetComponent<LoadSceneScript>().sceneName = sceneName;
        MouseHoverColorChange hover = o.GetComponent<MouseHoverColorChange>();
        hover.colorChangeGameObjects.Add(o);
        hover.hoverColor = new Color(1f, 0.8f, 0.2f);
    }

    static GameObject slot(string name, GameObject parent, int slotType)
    {
        GameObject o = ui(name, parent, typeof(Image), typeof(UIInventoryItemSlot));
        o.GetComponent<UIInventoryItemSlot>().slotType = slotType;
        return o;
    }
}
