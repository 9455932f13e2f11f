/*
 * Drives the shared started game the way a player would: typed axis values, frames, clicks, hovers
 * and drags, all through Game.type. It then checks panel fades, cursor lock and reticle, the main
 * menu's pause, the scene asked for by Play, and saving on Quit in a separate process. It also
 * checks the side panel roll-out, hover tooltips and colours, dropping items on inventory slots,
 * and the flooring of block positions. Tests that depend on the player's view call Game.stand
 * first, because earlier tests leave the world moved and panels possibly open.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class InterfaceTests
{
    /// <summary>
    /// The fade state of a panel is read from the CanvasGroup on the object of that name.
    /// </summary>
    static float alpha(string panel) { return GameObject.Find(panel).GetComponent<CanvasGroup>().alpha; }

    /// <summary>
    /// The axis is held for one frame and then released, and ten more frames let any fade it starts
    /// run on.
    /// </summary>
    static void press(string axis) { Game.type(axis + "=1", "run 1", axis + "=0", "run 10"); }

    [Fact]
    public void InventoryKeyOpensThePanelWithAFadeAndUnlocksTheCursorThenClosesIt()
    {
        Game.stand(0.5f, 1, -0.5f, 90);
        Game.type("Inventory=1", "run 3");
        // Three frames into the fade the alpha is strictly between hidden and shown.
        Assert.InRange(alpha("inventory"), 0.1f, 0.9f);
        Game.type("run 20", "Inventory=0", "run 1");
        Assert.Equal(1, alpha("inventory"));
        // While a panel is open it becomes the current target, takes pointer input, frees and
        // shows the cursor, and hides the reticle.
        Assert.Equal("inventory", UIPanelSubscribe.getCurrentTarget());
        Assert.True(GameObject.Find("inventory").GetComponent<CanvasGroup>().blocksRaycasts);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        Assert.False(GameObject.Find("Reticle").activeSelf);

        // A second press closes the panel and restores the locked cursor and the reticle.
        press("Inventory");
        Assert.Equal(0, alpha("inventory"));
        Assert.False(GameObject.Find("inventory").GetComponent<CanvasGroup>().interactable);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.True(GameObject.Find("Reticle").activeSelf);
    }

    [Fact]
    public void ChangingPanelsMidFadeLeavesOnlyTheOpenPanelShown()
    {
        Game.stand(0.5f, 1, -0.5f, 90);
        // Magic is pressed two frames into the inventory's fade, and only the last panel asked for
        // may end up shown and interactable.
        Game.type("Inventory=1", "run 2", "Inventory=0", "Magic=1", "run 1", "Magic=0", "run 10");
        Assert.Equal(1, alpha("magic"));
        Assert.Equal(0, alpha("inventory"));
        Assert.False(GameObject.Find("inventory").GetComponent<CanvasGroup>().interactable);
        Assert.True(GameObject.Find("magic").GetComponent<CanvasGroup>().interactable);
        // A name with no panel leaves the current target as it was.
        UIPanelSubscribe.transitionTo("nosuchpanel");
        Assert.Equal("magic", UIPanelSubscribe.getCurrentTarget());
        // Inventory opens and then closes on its second press, so the target becomes the empty
        // string and both panels are hidden.
        Game.type("Inventory=1", "run 2", "Inventory=0", "run 1", "Inventory=1", "run 1", "Inventory=0", "run 10");
        Assert.Equal("", UIPanelSubscribe.getCurrentTarget());
        Assert.Equal(0, alpha("magic"));
        Assert.Equal(0, alpha("inventory"));
    }

    [Fact]
    public void CancelOpensTheMainMenuAndPausesTheOtherKeysAndLooking()
    {
        Game.stand(0.5f, 1, -0.5f, 90);
        press("Cancel");
        Assert.Equal(1, alpha("mainmenu"));
        // With the main menu open, the Inventory key and five frames of Mouse X are ignored, so
        // the yaw stays at 90 to one decimal place.
        press("Inventory");
        Game.type("Mouse X=3", "run 5", "Mouse X=0");
        Assert.Equal("mainmenu", UIPanelSubscribe.getCurrentTarget());
        Assert.Equal(90, Scene.mainCamera.transform.localEulerAngles.y, 1);
        press("Cancel");
        Assert.Equal(0, alpha("mainmenu"));
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void PlayButtonAsksForItsSceneAndQuitButtonQuitsAndSaves()
    {
        // The Play button asks for MainScene, which the scene stub only records.
        Game.type("click Play");
        Assert.Equal("MainScene", SceneManager.requested);

        // Quit stops the frame loop for good, so it runs in its own process and folder. The frames
        // typed after it must not reach frame 21, and the save must appear as the HeightMap table
        // folder under the database store db1.
        string dir = Directory.CreateTempSubdirectory("quit").FullName;
        string output = Game.runProcess(dir, "run 10\nclick Quit\nrun 10\n");
        Assert.Contains("quit: world saved", output);
        Assert.DoesNotContain("frame 21", output);
        Assert.True(Directory.Exists(Path.Combine(dir, "worldSave/testsave/db1/HeightMap")));
    }

    [Fact]
    public void SidePanelRollsOutAndInAndSwapsItsArrow()
    {
        Game.start();
        RectTransform side = (RectTransform)GameObject.Find("SidePanel").transform;
        // The first click rolls the panel to x 0 and shows arrow_right; the second moves it
        // through 1..319 after two frames and to 320 after thirty, with arrow_left.
        Game.type("click RolloutButton", "run 30");
        Assert.Equal(0, side.anchoredPosition.x);
        Assert.Equal("arrow_right", GameObject.Find("RolloutButton").GetComponent<Image>().sprite.name);
        Game.type("click RolloutButton", "run 2");
        Assert.InRange(side.anchoredPosition.x, 1, 319);
        Game.type("run 30");
        Assert.Equal(320, side.anchoredPosition.x);
        Assert.Equal("arrow_left", GameObject.Find("RolloutButton").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void HoverShowsTheTooltipAndTheHoverColourOnlyWhileThePointerIsThere()
    {
        Game.start();
        // The tooltip shows only while Slot1 is hovered, and Play keeps its hover colour on both
        // its Image and Text until the pointer moves to another object.
        Game.type("hover Slot1");
        Assert.True(GameObject.Find("Tooltip").activeSelf);
        Game.type("hover Play");
        Assert.False(GameObject.Find("Tooltip").activeSelf);
        Assert.Equal(new Color(1f, 0.8f, 0.2f), GameObject.Find("Play").GetComponent<Image>().color);
        Assert.Equal(new Color(1f, 0.8f, 0.2f), GameObject.Find("Play").GetComponent<Text>().color);
        Game.type("hover Reticle");
        Assert.Equal(Color.white, GameObject.Find("Play").GetComponent<Text>().color);
    }

    [Fact]
    public void ItemDropsOnAnEnabledSlotOfItsTypeAndSnapsBackElsewhere()
    {
        Game.start();
        Transform item = GameObject.Find("Item1").transform;
        // Slot3 does not accept the item, so it snaps back to Slot1 at local zero, and the cursor
        // stays visible.
        Game.type("drag Item1 Slot3");
        Assert.Equal("Slot1", item.parent.name);
        Assert.Equal(Vector3.zero, item.localPosition);
        Assert.Equal(new Color(1, 1, 1, 0.9f), GameObject.Find("Slot3").GetComponent<Image>().color);
        Assert.True(Cursor.visible);

        // A disabled slot refuses even an item it would otherwise take.
        GameObject.Find("Slot2").GetComponent<UIInventoryItemSlot>().slotEnabled = false;
        Game.type("drag Item1 Slot2");
        Assert.Equal("Slot1", item.parent.name);
        GameObject.Find("Slot2").GetComponent<UIInventoryItemSlot>().slotEnabled = true;

        Game.type("drag Item1 Slot2");
        Assert.Equal("Slot2", item.parent.name);
        Assert.Equal(Vector3.zero, item.localPosition);
        Game.type("drag Item1 Slot1");
        Assert.Equal("Slot1", item.parent.name);
        Assert.True(UISlotCollection.collections.ContainsKey("player"));
        // A second collection named "player" is added while one exists, and the test passes only
        // if the next frame runs without an exception.
        new GameObject("inventory again").AddComponent<UISlotCollection>().slotName = "player";
        Game.type("run 1");
    }

    [Fact]
    public void IntegerPositionFloorsTheHeightAndThePreviewTakesTheTerrainMaterial()
    {
        Game.start();
        // The preview box must share the terrain's material object itself, not a copy.
        Assert.Same(World.terrainMaterial, Scene.previewBox.GetComponent<Renderer>().sharedMaterial);
        press("Inventory");
        Scene.targetBox.SetActive(true);
        // While the inventory is open, the target box height is floored: 3.7 gives 3, and -0.2
        // gives -1, not 0.
        Scene.targetBox.transform.position = new Vector3(2, 3.7f, 2);
        Game.type("run 1");
        Assert.Equal(new Vector3(2, 3, 2), Scene.targetBox.transform.position);
        Scene.targetBox.transform.position = new Vector3(2, -0.2f, 2);
        Game.type("run 1");
        Assert.Equal(-1, Scene.targetBox.transform.position.y);
        // Closing the inventory again leaves no panel open for the tests that follow.
        press("Inventory");
    }
}
