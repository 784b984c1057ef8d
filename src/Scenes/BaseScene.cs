using UnityEngine;

/// <summary>
/// The scene "Base", laid out in code as the Unity editor would have it: every manager, panel, prefab and
/// pool of the game, with the references the editor sets. Each area of the game is built by its own part
/// (BaseScene.*.cs): first every part makes its objects, then every part sets the references that point
/// into other parts. An object another part needs stands in a static field named after its class.
/// Awake and OnEnable run once the whole scene stands, in the order the components were added.
/// </summary>
public static partial class BaseScene
{
    public static Camera Camera;
    public static Canvas Canvas;

    public static void Build()
    {
        Camera = SceneKit.Obj<Camera>("Main Camera", null);
        Camera.tag = "MainCamera";
        Camera.transform.position = new Vector3(0f, 0f, -10f);
        Canvas = SceneKit.Ui<Canvas>("Canvas", null);

        BuildCore();
        BuildCombat();
        BuildHud();
        BuildMenu();
        BuildPopups();

        LinkCore();
        LinkCombat();
        LinkHud();
        LinkMenu();
        LinkPopups();
    }
}
