/*
 * Drives first-person camera control and block interaction each frame. Update first handles the
 * edge-triggered Cancel toggle for the main menu and returns early while that menu is open.
 * Otherwise, when no panel holds the mouse, it turns the camera, raycasts from the screen centre
 * to break or place blocks, and cycles the preview block with the scroll wheel. The inventory and
 * magic panels toggle the same way, and the preview mesh is rebuilt only after the selected block
 * changes. The *Fired flags make each button act once per press, and mouseInUI gates both look and
 * interaction.
 */
using UnityEngine;

/// MouseLook rotates the transform based on the mouse delta.
/// Minimum and Maximum values can be used to constrain the possible rotation

public class MouseLook : MonoBehaviour
{
    public GameObject targetRecticle;
    public GameObject targetingBox;
    public GameObject previewBox;

    Vector3i selectedBlock;

    Mesh previewMesh;
    Block previewBlock;

    /// <summary>
    /// Each latch resets only when its input returns to zero, so holding a key toggles a panel just
    /// once.
    /// </summary>
    bool invFired = false;
    bool mainmenuFired = false;
    bool inMenu = false;
    bool magicFired = false;
    bool mouseFired = false;
    bool mouseInUI = false;

    /// <summary>
    /// Pitch is accumulated here so it can be clamped; yaw is read back from the transform each
    /// frame.
    /// </summary>
    float rotationY = 0F;

    bool previewDirty = true;

    public float sensitivityX = 15F;
    public float sensitivityY = 15F;

    public float minimumX = -360F;
    public float maximumX = 360F;

    public float minimumY = -60F;
    public float maximumY = 60F;

    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        previewMesh = ((MeshFilter)previewBox.GetComponent("MeshFilter")).mesh;
        previewMesh.bounds = new Bounds(new Vector3(0.5f, 0.5f, 0.5f), new Vector3(1f, 1f, 1f));

        // Grass is the starting preview and placement block; previewDirty starts true, so its mesh
        // is built on the first Update.
        previewBlock = new Block(Blocks.BLOCK_GRASS);
    }

    void Update ()
    {
        //Menu
        if (Input.GetAxis("Cancel") > 0)
        {
            if (!mainmenuFired)
            {
                mainmenuFired = true;

                if (UIPanelSubscribe.getCurrentTarget() != "mainmenu")
                {
                    Cursor.lockState = CursorLockMode.None;
                    Cursor.visible = true;
                    targetRecticle.SetActive(false);
                    UIPanelSubscribe.transitionTo("mainmenu");
                    mouseInUI = true;
                    inMenu = true;
                }
                else
                {
                    Cursor.lockState = CursorLockMode.Locked;
                    Cursor.visible = false;
                    targetRecticle.SetActive(true);
                    UIPanelSubscribe.transitionTo("");
                    mouseInUI = false;
                    inMenu = false;
                }
            }
        }
        else
        {
            mainmenuFired = false;
        }

        //Don't do anything if in menu
        if (inMenu) { return; }

        //Block it better for mouselook.
        if(!mouseInUI)
        {
            
            float rotationX = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * sensitivityX;

            rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
            rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);

            // Pitch is negated because a positive rotation about the x axis tilts the view down,
            // while positive mouse Y should tilt it up.
            transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);

            Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
            // The cast goes up to 10 units along the view ray through the screen centre.
            RayCollision rc = WorldRay.cast(ray.origin, ray.direction, 10);

            if(rc.hit)
            {
                targetingBox.SetActive(true);
                targetingBox.transform.position = new Vector3(rc.position.x, rc.position.y, rc.position.z);
                if (rc.position != selectedBlock)
                {
                    selectedBlock = rc.position;
                }

                //Break
                if (Input.GetAxis("Fire1") > 0 && !mouseFired)
                {
                    // Break and place share mouseFired, so in a frame with both buttons down only
                    // the break happens.
                    mouseFired = true;
                    // Breaking writes air in place of the hit block.
                    World.setBlock(rc.position, new Block(Blocks.BLOCK_AIR));
                }

                //Place
                if (Input.GetAxis("Fire2") > 0 && !mouseFired)
                {
                    mouseFired = true;
                    // Placement targets the neighbouring cell across the hit face and copies only
                    // the preview block's id.
                    World.setBlock(rc.position + rc.faceVector, new Block(previewBlock.id));
                }

                Block b = World.getBlock(rc.position);
                BiomeData bd = WorldMap.getBiomeData(rc.position.getXZ());

                STextDebugger.update("CurrentBlock", b + "\nVariation:" + b.getVariation() + "\nBiomeData:\n" + bd);
            } else {
                targetingBox.SetActive(false);
            }

            // The latch clears only when all three fire buttons are released, which gives one
            // action per press.
            if(Input.GetAxis("Fire1") == 0 && Input.GetAxis("Fire2") == 0 && Input.GetAxis("Fire3") == 0)
            {
                mouseFired = false;
            }

            float msw = Input.GetAxis("Mouse ScrollWheel");
            // Scrolling cycles ids within 2 to id_counter-1 with wrap-around; with id_counter 10,
            // scrolling up from 9 gives 2 and scrolling down from 2 gives 9.
            if (msw > 0f)
            {
                previewBlock.id++;
                if (previewBlock.id >= BlockDefinition.id_counter)
                {
                    previewBlock.id = 2;
                }
                previewDirty = true;
            }
            if (msw < 0f)
            {
                if (previewBlock.id == 2)
                {
                    previewBlock.id = (ushort)(BlockDefinition.id_counter - 1);
                }
                else
                {
                    previewBlock.id--;
                }
                previewDirty = true;
            }

        }

        // Relocks and hides the cursor whenever no panel holds the mouse but the cursor is found
        // unlocked.
        if (!mouseInUI)
        {
            if (Cursor.lockState == CursorLockMode.None)
            {
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
            }
        }

        //Inventory
        if (Input.GetAxis("Inventory") > 0)
        {
            if (!invFired)
            {
                invFired = true;

                // Pressing while another panel is shown switches straight to the inventory;
                // pressing again while it is shown closes it and relocks the cursor.
                if (UIPanelSubscribe.getCurrentTarget() != "inventory")
                {
                    Cursor.lockState = CursorLockMode.None;
                    Cursor.visible = true;
                    targetRecticle.SetActive(false);
                    UIPanelSubscribe.transitionTo("inventory");
                    mouseInUI = true;
                }
                else
                {
                    Cursor.lockState = CursorLockMode.Locked;
                    Cursor.visible = false;
                    targetRecticle.SetActive(true);
                    UIPanelSubscribe.transitionTo("");
                    mouseInUI = false;
                }
            }
        }
        else
        {
            invFired = false;
        }

        //Magic
        if (Input.GetAxis("Magic") > 0)
        {
            if (!magicFired)
            {
                magicFired = true;

                if (UIPanelSubscribe.getCurrentTarget() != "magic")
                {
                    Cursor.lockState = CursorLockMode.None;
                    Cursor.visible = true;
                    targetRecticle.SetActive(false);
                    UIPanelSubscribe.transitionTo("magic");
                    mouseInUI = true;
                }
                else
                {
                    Cursor.lockState = CursorLockMode.Locked;
                    Cursor.visible = false;
                    targetRecticle.SetActive(true);
                    UIPanelSubscribe.transitionTo("");
                    mouseInUI = false;
                }
            }
        }
        else
        {
            magicFired = false;
        }

        if(previewDirty)
        {
            // previewBlock is passed by ref, so prepareBlock can replace it before rendering; a
            // transparent block then gets its lights set to 10 and 15.
            previewBlock.getDefinition().prepareBlock(ref previewBlock);

            if (previewBlock.getDefinition().transparent > 0)
            {
                previewBlock.setLights(10, 15);
            }

            MageLands.blockRenderer.RenderSingleBlock(previewBlock, previewMesh);
            previewDirty = false;
        }

        // Spins the preview 20 degrees per second; this is skipped while the main menu is open
        // because of the early return.
        previewBox.transform.Rotate(Vector3.up * Time.deltaTime * 20);
    }
}
