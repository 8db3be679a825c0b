// The scenes "Start" and "Maze1" as their scene files would hold them: the objects, their components and every
// inspector field the scripts read. Art is blank: sprites, sounds and tiles carry only a name.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.Universal;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

/// <summary>
/// Builds the two scenes in code rather than reading scene files: Register maps each scene name to
/// its Build method, and each Build method creates the objects, adds components and wires script
/// fields to one another and to the shared tilemaps, panels and light list.
/// </summary>
public static class Scenes
{
    // Where the helper messages come from: the relay's stand-in on this machine unless RELAY_URL says otherwise.
    public static string relayUrl = "ws://127.0.0.1:4649/";

    /// <summary>
    /// Must run before the first Engine.LoadScene, as Program does, so that "Start" and "Maze1" are
    /// found in Engine.scenes; a second call only overwrites the same two entries.
    /// </summary>
    public static void Register()
    {
        Engine.scenes["Start"] = BuildStart;
        Engine.scenes["Maze1"] = BuildMaze1;
    }

    private static GameObject Place(string name, float x, float y, string tag = "Untagged")
    {
        GameObject go = new GameObject(name) { tag = tag };
        go.transform.position = new Vector3(x, y);
        return go;
    }

    /// <summary>
    /// Keys, doors, items, holes, the pad, the NPCs and the exit all come through here, so each
    /// gets a square trigger box; the NPC passes size 3 and Black 5, and all others keep 1.
    /// </summary>
    private static GameObject Trigger(string name, float x, float y, string tag = "Untagged", float size = 1f)
    {
        GameObject go = Place(name, x, y, tag);
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(size, size);
        return go;
    }

    /// <summary>
    /// The RectTransform is what Screen.Print looks for: a UI object with no parent prints as one
    /// line of its visible children, and active false keeps it and everything below it out of the
    /// print until it is activated.
    /// </summary>
    private static GameObject Ui(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent?.transform);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The label is a child named after the panel plus "Text", so its text shows in quotes inside
    /// the panel's printed line.
    /// </summary>
    private static TextMeshProUGUI Text(GameObject panel, string text = "")
    {
        TextMeshProUGUI label = Ui(panel.name + "Text", panel).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Panels start inactive, so they stay out of the print until activated; the label comes back
    /// through out so callers can store it straight into a script field, as in Panel("KeyPanel",
    /// out controller.dialogueText).
    /// </summary>
    private static GameObject Panel(string name, out TextMeshProUGUI text)
    {
        GameObject panel = Ui(name, active: false);
        text = Text(panel);
        return panel;
    }

    /// <summary>
    /// The Image keeps its default opaque white, and Screen.Element marks a button "&gt; " while
    /// its Image is enabled with alpha above 0.5, so a new button prints as highlighted until a
    /// script lowers that alpha or disables the Image.
    /// </summary>
    private static Button MenuButton(string name, GameObject parent)
    {
        GameObject go = Ui(name, parent);
        go.AddComponent<Image>();
        return go.AddComponent<Button>();
    }

    /// <summary>
    /// The background Image goes back through out into the settings menu's fields; 0.5 lies in the
    /// slider's default 0 to 1 range, so the clamp keeps it, and the row prints as "&gt; Volume
    /// 0.5" while its background stays opaque.
    /// </summary>
    private static Slider SliderRow(string name, GameObject panel, out Image background)
    {
        GameObject go = Ui(name, panel);
        background = go.AddComponent<Image>();
        Slider slider = go.AddComponent<Slider>();
        slider.value = 0.5f;
        return slider;
    }

    // Made before the menus, so that it hears the keys first in each frame.
    private static SettingsMenu Settings()
    {
        // The script sits on a plain root object with no RectTransform, so it is never printed;
        // its panel is a separate hidden root UI object that gets its own line once shown.
        SettingsMenu menu = new GameObject("SettingsMenu").AddComponent<SettingsMenu>();
        menu.settingsMenuUI = Ui("SettingsPanel", active: false);
        menu.volumeSlider = SliderRow("Volume", menu.settingsMenuUI, out menu.volumeSliderBackground);
        menu.sfxSlider = SliderRow("SFX", menu.settingsMenuUI, out menu.sfxSliderBackground);
        menu.closeButton = MenuButton("Close", menu.settingsMenuUI);
        menu.closeButtonBackground = menu.closeButton.GetComponent<Image>();
        return menu;
    }

    /// <summary>
    /// These ids match the teleporterId of the starts below: 1 and 2 for Black's holes, 3 for the
    /// pad.
    /// </summary>
    private static TeleporterEnd End(string name, int id, float x, float y)
    {
        TeleporterEnd end = Place(name, x, y).AddComponent<TeleporterEnd>();
        end.teleporterId = id;
        return end;
    }

    private static void BuildStart()
    {
        SettingsMenu settings = Settings();
        MainMenuActions menu = Ui("MainMenu").AddComponent<MainMenuActions>();
        menu.wakeUpButton = MenuButton("Wake Up", menu.gameObject);
        menu.settingsButton = MenuButton("Settings", menu.gameObject);
        menu.exitButton = MenuButton("Exit", menu.gameObject);
        menu.screenFadeAnimator = new GameObject("ScreenFade").AddComponent<Animator>();
        GameObject character = Place("Character", 0f, 0f, "Player");
        character.AddComponent<BoxCollider2D>();
        menu.characterAnimator = character.AddComponent<Animator>();
        menu.settingsMenuUI = settings.settingsMenuUI;

        GameObject guide = Place("GuideLight", 0f, 0f);
        // The guide light's box is 3 by 3; its Light2D and LightMovement make Screen.Print show
        // both its on/off state and its position.
        guide.AddComponent<BoxCollider2D>().size = new Vector2(3f, 3f);
        guide.AddComponent<Light2D>();
        LightMovement movement = guide.AddComponent<LightMovement>();
        movement.waypoints = new[] { 0f, 1f, 2f, 4f }.Select((x, i) => Place("GuideWaypoint" + i, x, 0f).transform).ToArray();
        movement.segmentSpeeds = new[] { 1f, 2f };
    }

    /// <summary>
    /// The door and wall tilemaps come first because later parts point at them: the player
    /// controller gets both, Black gets the walls, and the collider on the wall object is passed to
    /// the shadow caster step at the end.
    /// </summary>
    private static void BuildMaze1()
    {
        RuleTile wallTile = new RuleTile { name = "wall" };
        RuleTile doorTile = new RuleTile { name = "door" };
        Tilemap doors = new GameObject("Doors").AddComponent<Tilemap>();
        GameObject wallObject = new GameObject("Walls");
        Tilemap walls = wallObject.AddComponent<Tilemap>();
        // The composite collider must share the wall tilemap's object, since it builds its paths
        // from the Tilemap on its own object.
        CompositeCollider2D wallCollider = wallObject.AddComponent<CompositeCollider2D>();

        SettingsMenu settings = Settings();
        PauseMenu pause = new GameObject("PauseMenu").AddComponent<PauseMenu>();
        pause.pauseMenuUI = Ui("Pause");
        pause.resumeButton = MenuButton("Resume", pause.pauseMenuUI);
        pause.settingsButton = MenuButton("Settings", pause.pauseMenuUI);
        pause.mainMenuButton = MenuButton("Main Menu", pause.pauseMenuUI);
        pause.screenFadeAnimator = new GameObject("ScreenFade").AddComponent<Animator>();
        pause.characterAnimator = new GameObject("Character").AddComponent<Animator>();
        pause.settingsMenuUI = settings.settingsMenuUI;
        // Settings and pause point at each other: settings gets the pause menu and its panel here,
        // and pause got the settings panel just above.
        settings.pauseMenu = pause;
        settings.pauseMenuUI = pause.pauseMenuUI;
        // Its Awake sets EventSystem.current, which Screen.Element reads to mark the selected
        // button with "> ".
        new GameObject("EventSystem").AddComponent<EventSystem>();

        GameObject inventory = Ui("Inventory");
        InventoryManager manager = inventory.AddComponent<InventoryManager>();
        manager.inventoryPanel = Ui("InventoryPanel", inventory);
        manager.itemSlotTemplate = Ui("Slot", manager.inventoryPanel, false).AddComponent<Image>();

        // The player and the camera start at (0.5, 0.5).
        GameObject cameraObject = Place("Main Camera", 0.5f, 0.5f, "MainCamera");
        cameraObject.transform.position = new Vector3(0.5f, 0.5f, -10f);
        GameObject player = Place("Player", 0.5f, 0.5f, "Player");
        // Gravity scale 0, so nothing pulls the player down; the Rigidbody2D here, like the Camera
        // on the camera object, is what makes Screen.Print list that object's position.
        player.AddComponent<Rigidbody2D>().gravityScale = 0f;
        player.AddComponent<BoxCollider2D>();
        player.AddComponent<AudioSource>();
        PlayerController controller = player.AddComponent<PlayerController>();
        controller.mainCamera = cameraObject.AddComponent<Camera>();
        controller.crashSound = new AudioClip("crash");
        controller.keyPickupSound = new AudioClip("key pickup");
        controller.doorOpenSound = new AudioClip("door open");
        controller.doorLockedSound = new AudioClip("door locked");
        controller.doorTilemap = doors;
        controller.wallTilemap = walls;
        controller.dialoguePanel = Panel("KeyPanel", out controller.dialogueText);
        GameObject lightObject = new GameObject("PlayerLight");
        lightObject.transform.SetParent(player.transform);
        // This one list also goes to Black and to the pad, so all three scripts hold the same
        // light list.
        List<Light2D> playerLights = new List<Light2D> { lightObject.AddComponent<Light2D>() };

        // East of the start: key 1, door 1, an item, a wall, door 10 (walled too), key 10.
        foreach ((int id, float keyX, float doorX) in new[] { (1, 3.5f, 6.5f), (10, 18.5f, 15.5f) })
        {
            GameObject key = Trigger("Key" + id, keyX, 0.5f, "Key");
            key.AddComponent<KeyScript>().keyId = id;
            PickableKey pickable = key.AddComponent<PickableKey>();
            pickable.keyId = id;
            pickable.itemSprite = new Sprite("key_" + id);
            Trigger("Door" + id, doorX, 0.5f, "Door").AddComponent<DoorScript>().requiredKeyId = id;
            // The cast truncates: door 1 at 6.5 fills cells (6, 0) and (6, 1), and door 10 at 15.5
            // fills (15, 0) and (15, 1), the column the wall loop below fills on the wall map.
            doors.SetTile(new Vector3Int((int)doorX, 0, 0), doorTile);
            doors.SetTile(new Vector3Int((int)doorX, 1, 0), doorTile);
        }
        // Wall cells (15, 0) to (15, 2): door 10's two door cells also get wall tiles, plus one
        // more above them at row 2.
        for (int y = 0; y < 3; y++)
        {
            walls.SetTile(new Vector3Int(15, y, 0), wallTile);
        }
        GenericItemScript lantern = Trigger("Lantern", 9.5f, 0.5f).AddComponent<GenericItemScript>();
        lantern.itemId = "lantern";
        lantern.itemSprite = new Sprite("Lantern");
        lantern.itemScale = new Vector3(0.5f, 0.5f, 1f);
        Trigger("Wall", 12.5f, 0.5f, "Wall");

        // North: an NPC, with the prompt shown while the player is near.
        GameObject npcObject = Trigger("NPC", 0.5f, 6.5f, size: 3f);
        NPCDialogue npc = npcObject.AddComponent<NPCDialogue>();
        npc.dialoguePanel = Panel("NPCPanel", out npc.dialogueText);
        npc.playerController = controller;
        npc.npcTransform = npcObject.transform;
        InteractionPrompt prompt = npcObject.AddComponent<InteractionPrompt>();
        prompt.interactionPromptContainer = Ui("Prompt");
        Text(prompt.interactionPromptContainer, "Press Space");

        // South: the white room's narration, Red with his waypoints and the door at (1, -24), the way out.
        BackgroundDialogue narration = new GameObject("Narration").AddComponent<BackgroundDialogue>();
        narration.dialoguePanel = Panel("NarrationPanel", out narration.dialogueText);
        narration.playerController = controller;
        GameObject redObject = Trigger("Red", 5.5f, -20.5f);
        RedDialogue red = redObject.AddComponent<RedDialogue>();
        red.dialoguePanel = Panel("RedPanel", out red.dialogueText);
        red.playerController = controller;
        // These buttons have no Image, so Screen.Element marks them "> " only while the event
        // system has one of them selected.
        red.option1Button = Ui("Option1", red.dialoguePanel).AddComponent<Button>();
        red.option2Button = Ui("Option2", red.dialoguePanel).AddComponent<Button>();
        red.interactableObject = redObject;
        red.npcTransform = redObject.transform;
        red.myCanvas = Ui("RedCanvas", active: false).AddComponent<Canvas>();
        RedMovement redMovement = redObject.AddComponent<RedMovement>();
        // For i below 20, x steps from 5.5 down to 1.5 by 4/19 while y alternates between -20.5
        // and -22.5 (i = 1 gives about (5.29, -22.5)); i = 20 and 21 give (1.5, -25.5) and (1.5,
        // -27.5), past the door cell at (1, -24).
        redMovement.waypoints = Enumerable.Range(0, 22).Select(i => Place("RedWaypoint" + i,
            i < 20 ? 5.5f - 4f * i / 19 : 1.5f, i < 20 ? -20.5f - 2 * (i % 2) : 14.5f - 2f * i).transform).ToArray();
        redMovement.moveSpeed = 2f;
        redMovement.segmentSpeeds = Enumerable.Repeat(4f, 19).ToArray();
        redMovement.backgroundDialogue = narration;
        redMovement.redDialogue = red;
        RedItemScript redItem = redObject.AddComponent<RedItemScript>();
        redItem.itemId = "red";
        redItem.itemSprite = new Sprite("Red");
        controller.redDialogue = red;
        controller.redMovementScript = redMovement;
        doors.SetTile(new Vector3Int(1, -24, 0), doorTile);
        EndGameTrigger exit = Trigger("Exit", 1.5f, -30.5f).AddComponent<EndGameTrigger>();
        exit.endGameCanvas = Ui("EndCanvas", active: false).AddComponent<Canvas>();
        Text(exit.endGameCanvas.gameObject, "The End");
        Button back = Ui("Back", exit.endGameCanvas.gameObject).AddComponent<Button>();
        back.onClick.AddListener(pause.GoToMainMenu);
        exit.endGameCanvas.gameObject.AddComponent<TriggerButtonWithSpace>().buttonToTrigger = back;

        // West: Black, his lights, the wall he opens at x = -23 and the two holes behind it.
        GameObject blackObject = Trigger("Black", -20.5f, 2.5f, size: 5f);
        BlackDialogue black = blackObject.AddComponent<BlackDialogue>();
        black.dialoguePanel = Panel("BlackPanel", out black.dialogueText);
        black.playerController = controller;
        black.backgroundDialogue = narration;
        black.npcTransform = blackObject.transform;
        black.wallTilemap = walls;
        black.lightSource1 = Place("BlackLight1", -22.5f, 0.5f).AddComponent<Light2D>();
        black.lightSource2 = Place("BlackLight2", -22.5f, 4.5f).AddComponent<Light2D>();
        black.teleportDestination = Place("WhiteRoom", 0.5f, -20.5f);
        black.playerLights = playerLights;
        for (int y = -1; y < 6; y++)
        {
            walls.SetTile(new Vector3Int(-23, y, 0), wallTile);
        }
        // Each end is on its hole's row but east of the wall, at x -20.5, while the holes are at x
        // -25.5.
        List<TeleporterEnd> holeEnds = new List<TeleporterEnd> { End("BlackHoleEnd", 1, -20.5f, 0.5f), End("WhiteHoleEnd", 2, -20.5f, 4.5f) };
        foreach ((string name, TeleporterType type, float y) in new[] { ("BlackHole", TeleporterType.Black, 0.5f), ("WhiteHole", TeleporterType.White, 4.5f) })
        {
            TeleporterStartHole hole = Trigger(name, -25.5f, y).AddComponent<TeleporterStartHole>();
            // Black gets id 1 and White 2, matching BlackHoleEnd and WhiteHoleEnd; both holes
            // share the one list of both ends.
            hole.teleporterId = type == TeleporterType.Black ? 1 : 2;
            hole.teleporterType = type;
            hole.allTeleporterEnds = holeEnds;
            hole.blackDialogue = black;
        }

        // Below the start: a teleporter pad to the east.
        TeleporterStart pad = Trigger("Pad", 0.5f, -4.5f).AddComponent<TeleporterStart>();
        pad.teleporterId = 3;
        pad.allTeleporterEnds = new List<TeleporterEnd> { End("PadEnd", 3, 10.5f, -4.5f) };
        pad.playerLights = playerLights;

        // The helper page's messages, and the crate whose gravity they change.
        GameObject crate = Place("Crate", 10.5f, 10.5f);
        crate.AddComponent<Rigidbody2D>().gravityScale = 0f;
        WebsocketUnityController socket = new GameObject("Websocket").AddComponent<WebsocketUnityController>();
        // Read when Maze1 is built, after Program has copied RELAY_URL into relayUrl, so the
        // environment's value is used whenever it is set.
        socket.serverUrl = relayUrl;
        socket.targetGameObject = crate;
        socket.playerController = controller;
        socket.redDialogue = red;

        // The maze, on tilemaps of its own, and the shadow casters the editor made for the walls.
        MazeGenerator maze = new GameObject("Maze").AddComponent<MazeGenerator>();
        // The maze gets tilemaps of its own, both at (40, 0), so its cells stay off the Walls map
        // that the composite collider reads.
        maze.floorTilemap = Place("MazeFloor", 40f, 0f).AddComponent<Tilemap>();
        maze.wallTilemap = Place("MazeWalls", 40f, 0f).AddComponent<Tilemap>();
        maze.floorTile = new RuleTile { name = "floor" };
        maze.wallTile = wallTile;
        // Runs after every hand-placed wall cell is set: the Walls map then holds 10 cells (three
        // at x 15, seven at x -23), so the composite collider reports 10 square paths.
        ShadowCaster2DGenerator.GenerateTilemapShadowCasters(wallCollider, false);
    }
}
