// Stands in for the menu's prefab assets (car button, level button, upgrade part button):
// builds each one in code with its serialized fields wired, as the prefab files would hold them.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each builder makes a new root GameObject, adds the button script and creates its widgets as
/// children of that root. The widgets are handed to the script by field name, so every name string
/// here must match a field of that script.
/// </summary>
static class MenuPrefabs
{
    /// <summary>
    /// The builders are passed as delegates and do not run here. The paths are the ones MenuScene
    /// later passes to EngineHost.Prefab. HostGame.Setup calls this before loading "Menu", so the
    /// prefabs already exist when the scene asks for them.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterPrefab("Prefabs/CarButton", CarButton);
        EngineHost.RegisterPrefab("Prefabs/LevelButton", LevelButton);
        EngineHost.RegisterPrefab("Prefabs/UpgradePartButton", UpgradePartButton);
    }

    static GameObject CarButton()
    {
        var go = Build.Go("CarButton");
        var button = Build.Add<CarMenuButton>(go);
        Build.Set(button, "_carImage", Build.Image("Car", go));
        Build.Set(button, "_crashImage", Build.Image("Crash", go));
        Build.Set(button, "_nameCarText", Build.Text("Name", go));
        Build.Set(button, "_costCarText", Build.Text("Cost", go));
        Build.Set(button, "_buyButton", Build.Button("Buy", go, "Buy"));
        // The Use button starts with an empty label. Its Text child is handed to the script as
        // _UseCarText. The true argument lets GetComponentInChildren find that Text even when it
        // is inactive.
        var use = Build.Button("Use", go, "");
        Build.Set(button, "_useButton", use);
        Build.Set(button, "_UseCarText", use.GetComponentInChildren<Text>(true));
        Build.Set(button, "_useSecondButton", Build.Button("UseSecond", go));
        Build.Set(button, "_garageButton", Build.Button("Garage", go, "Garage"));
        // UseText and UsedText get dotted key strings rather than finished labels. The part button
        // below gets the same two keys.
        Build.Set(button, "UseText", "Button.Use");
        Build.Set(button, "UsedText", "Button.Used");
        Build.Set(button, "_bigDamageColor", Color.red);
        Build.Set(button, "_normalDamageColor", Color.yellow);
        return go;
    }

    /// <summary>
    /// The child texts and images are created without content. Only the start button has a label,
    /// "Play".
    /// </summary>
    static GameObject LevelButton()
    {
        var go = Build.Go("LevelButton");
        var button = Build.Add<SelectLevelButton>(go);
        Build.Set(button, "_imageLevel", Build.Image("Image", go));
        Build.Set(button, "_locationName", Build.Text("Location", go));
        Build.Set(button, "_missionName", Build.Text("Mission", go));
        Build.Set(button, "_missionReward", Build.Text("Reward", go));
        Build.Set(button, "_lockMissionImage", Build.Image("Lock", go));
        Build.Set(button, "_finishedImage", Build.Image("Finished", go));
        Build.Set(button, "_startButton", Build.Button("Start", go, "Play"));
        return go;
    }

    static GameObject UpgradePartButton()
    {
        var go = Build.Go("PartButton");
        var button = Build.Add<ButtonUpgradePart>(go);
        // Resources.Load returns null when no sprite exists at a path, so a missing asset leaves a
        // null slot in the two-sprite array.
        Build.Set(button, "_spritesFonPanel", new[] { Resources.Load<Sprite>("Sprites/PartBack1"), Resources.Load<Sprite>("Sprites/PartBack2") });
        Build.Set(button, "_imageFonPanel", Build.Image("Back", go));
        Build.Set(button, "_imagePart", Build.Image("Image", go));
        // Name and description are children of the Info object, which is also handed to the script
        // as _infoPart. Cost, buy and use stay on the root, so toggling Info leaves them showing.
        var info = Build.Go("Info", go);
        Build.Set(button, "_infoPart", info);
        Build.Set(button, "_namePartText", Build.Text("Name", info));
        Build.Set(button, "_discriptionPartText", Build.Text("Description", info));
        Build.Set(button, "_costPartText", Build.Text("Cost", go));
        Build.Set(button, "_buyPart", Build.Button("Buy", go, "Buy"));
        var use = Build.Button("Use", go, "");
        Build.Set(button, "_usePart", use);
        // The use label follows the same pattern as the car button: an empty Use button whose own
        // Text child becomes _UseCarText.
        Build.Set(button, "_UseCarText", use.GetComponentInChildren<Text>(true));
        Build.Set(button, "UseText", "Button.Use");
        Build.Set(button, "UsedText", "Button.Used");
        return go;
    }
}
