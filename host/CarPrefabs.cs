// Stands in for the car prefabs ("Cars/Car1".."Cars/Car3", the PrefabCar paths of the car data)
// and the navigation arrow prefab: builds each one in code with its serialized fields wired, as
// the prefab files would hold them.
using System.Collections.Generic;
using System.Linq;
using GM.Vehicle.Offroad;
using UnityEngine;

static class CarPrefabs
{
    public const string ArrowPath = "Prefabs/NavArrow";

    // The four wheels: object name, the damage part it is, and its side (x) and end (z) signs.
    static readonly (string Name, PartCarDamageEnum Part, float X, float Z)[] Wheels =
    {
        ("FL", PartCarDamageEnum.WheelFrontLeft, -1f, 1f),
        ("FR", PartCarDamageEnum.WheelFrontRight, 1f, 1f),
        ("RL", PartCarDamageEnum.WheelBackLeft, -1f, -1f),
        ("RR", PartCarDamageEnum.WheelBackRight, 1f, -1f),
    };

    public static void Register()
    {
        // One builder; the cars differ in class, size, mass and torque.
        EngineHost.RegisterPrefab("Cars/Car1", () => BuildCar("Car1", CarClassEnum.Suv, 1f, 1500f, 1500f));
        EngineHost.RegisterPrefab("Cars/Car2", () => BuildCar("Car2", CarClassEnum.MonsterTruck, 1.2f, 2500f, 3000f));
        EngineHost.RegisterPrefab("Cars/Car3", () => BuildCar("Car3", CarClassEnum.Truck, 1.4f, 4000f, 5000f));
        EngineHost.RegisterPrefab(ArrowPath, BuildArrow);
    }

    static GameObject BuildArrow()
    {
        var go = Build.Go("NavArrow");
        Build.Add<MeshRenderer>(go);
        Build.Add<NavigationArrow>(go);
        return go;
    }

    /// <summary>
    /// The car's origin is the middle of its body, size units above the ground; the "Floor" marker
    /// is at the bottom. The root carries the player's trigger box tagged "Player": the zones,
    /// nav points and tutorial triggers look for that tag, mud only counts a trigger collider, and
    /// the snow zone reads OffroadCarController from the collider's own object.
    /// </summary>
    static GameObject BuildCar(string name, CarClassEnum carClass, float size, float mass, float torque)
    {
        var root = Build.Go(name);
        root.tag = "Player";
        Build.Add<CarView>(root);
        var box = Build.Add<BoxCollider>(root);
        box.isTrigger = true;
        box.size = new Vector3(2f, 1.6f, 4.4f) * size;
        var body = Build.Add<Rigidbody>(root);
        body.mass = mass;
        body.drag = 0.05f;
        var rcc = Build.Add<RCC_CarControllerV3>(root);
        rcc.maxspeed = 60f;
        rcc.engineTorque = torque;
        rcc.totalGears = 5;
        rcc.gearShiftingDelay = 0.069f;
        var offroad = Build.Add<OffroadCarController>(root);
        var damage = Build.Add<CarDamageSystem>(root);
        var upgrades = Build.Add<CarUpgardeSystem>(root);

        Build.Go("Floor", root).transform.localPosition = new Vector3(0f, -size, 0f);
        Build.Go("PlayerWinch", root).transform.localPosition = new Vector3(0f, 0f, 2.3f * size);
        Build.Add<LightCastom>(Build.Go("Lights", root)).transform.localPosition = new Vector3(0f, 0.3f * size, 2.2f * size);

        var wheels = new Dictionary<string, PartCarWheel>();
        foreach (var wheel in Wheels)
        {
            var go = Build.Go(wheel.Name, root);
            go.transform.localPosition = WheelPosition(wheel.X, wheel.Z, size, 0.5f * size);
            var rccWheel = Build.Add<RCC_WheelCollider>(go);
            rccWheel.wheelCollider.radius = 0.4f * size;
            var part = Build.Add<PartCarWheel>(go);
            Build.Set(part, "rccCarControllerV3", rcc);
            wheels[wheel.Name] = part;
        }
        rcc.FrontLeftWheelCollider = wheels["FL"].GetComponent<RCC_WheelCollider>();
        rcc.FrontRightWheelCollider = wheels["FR"].GetComponent<RCC_WheelCollider>();
        rcc.RearLeftWheelCollider = wheels["RL"].GetComponent<RCC_WheelCollider>();
        rcc.RearRightWheelCollider = wheels["RR"].GetComponent<RCC_WheelCollider>();

        var engine = BuildEngine(root, rcc, size);
        var parts = new List<CarPart> { new CarPart { NamePart = PartCarDamageEnum.Engine, PartCarSystem = engine } };
        parts.AddRange(Wheels.Select(wheel => new CarPart { NamePart = wheel.Part, PartCarSystem = wheels[wheel.Name] }));
        Build.Set(damage, "_carParts", parts);

        // Mud spray; OffParticleDirt leaves the last child of "DirtParticles" alone.
        var dirt = Build.Go("DirtParticles", root);
        dirt.transform.localPosition = new Vector3(0f, -0.8f * size, -2f * size);
        var sprays = new List<ParticleSystem>();
        foreach (var side in new[] { "Left", "Right" })
        {
            var spray = Build.Add<ParticleSystem>(Build.Go(side, dirt, false));
            spray.enableEmission = false;
            sprays.Add(spray);
        }
        offroad.dirtParaicles = sprays.ToArray();
        Build.Set(offroad, "dirtParent", dirt.transform);

        upgrades.UpgradePartes = BuildUpgradeParts(root, carClass, rcc, wheels, size);
        return root;
    }

    static Vector3 WheelPosition(float x, float z, float size, float drop)
    {
        return new Vector3(0.9f * x * size, -drop, 1.4f * z * size);
    }

    /// <summary>
    /// The engine part with its smoke and fire (hidden until the engine is damaged).
    /// </summary>
    static PartCarEngine BuildEngine(GameObject root, RCC_CarControllerV3 rcc, float size)
    {
        var go = Build.Go("Engine", root);
        go.transform.localPosition = new Vector3(0f, 0.2f * size, 1.5f * size);
        var engine = Build.Add<PartCarEngine>(go);
        Build.Set(engine, "rccCarControllerV3", rcc);
        var explosions = Build.Go("Explosions", go);
        var controller = Build.Add<ExplosionsController>(explosions);
        Build.Set(controller, "_smoke", Build.Go("Smoke", explosions, false));
        Build.Set(controller, "_fire", Build.Go("Fire", explosions, false));
        return engine;
    }

    /// <summary>
    /// One part entry per upgrade the settings data lists for the car's class, each with its
    /// objects, all hidden until CarUpgardeSystem shows the chosen one: an engine block, a
    /// suspension with the four wheel positions it sets, four wheel models (TypeWheel, radius =
    /// the upgrade's value) and a roof rack.
    /// </summary>
    static List<CarUpgradeParts> BuildUpgradeParts(GameObject root, CarClassEnum carClass, RCC_CarControllerV3 rcc,
        Dictionary<string, PartCarWheel> wheels, float size)
    {
        var settings = Resources.Load<SettingUpgradesSystem>("SettingUpgradesSystem");
        var holder = Build.Go("Parts", root);
        var result = new List<CarUpgradeParts>();
        foreach (var type in new[] { TypeUpgradeEnum.Engine, TypeUpgradeEnum.Suspension, TypeUpgradeEnum.Buses, TypeUpgradeEnum.Racks })
        {
            var group = Build.Go(type.ToString(), holder);
            var entries = settings.SettingUpgrades.First(upgrade => upgrade.TypeUpgrade == type).UpgradesCarTypeInformationList
                .First(info => info.ClassCar == carClass).UpgradeInformationsList;
            var parts = new CarUpgradeParts { TypeUpgrade = type, UpgradeObjects = new List<CarUpgradePart>() };
            foreach (var entry in entries)
            {
                var partName = entry.NameUpgrade.ToString();
                var objects = new List<GameObject>();
                switch (type)
                {
                    case TypeUpgradeEnum.Suspension:
                        objects.Add(BuildSuspension(group, partName, rcc, size, entry.ValueUpgrade));
                        break;
                    case TypeUpgradeEnum.Buses:
                        foreach (var wheel in Wheels)
                        {
                            var model = Build.Go(partName, wheels[wheel.Name].gameObject, false);
                            var typeWheel = Build.Add<TypeWheel>(model);
                            Build.Set(typeWheel, "ValueCharacteristic", entry.ValueUpgrade);
                            Build.Set(typeWheel, "partCarWheel", wheels[wheel.Name]);
                            objects.Add(model);
                        }
                        break;
                    default:
                        objects.Add(Build.Go(partName, group, false));
                        break;
                }
                parts.UpgradeObjects.Add(new CarUpgradePart { Name = partName, NameUpgrade = entry.NameUpgrade, UpgradeObject = objects });
            }
            result.Add(parts);
        }
        return result;
    }

    /// <summary>
    /// A suspension: its FL/FR/RL/RR targets hold the wheels lower the higher the upgrade's value.
    /// </summary>
    static GameObject BuildSuspension(GameObject group, string partName, RCC_CarControllerV3 rcc, float size, float value)
    {
        var go = Build.Go(partName, group, false);
        var suspension = Build.Add<PartCarSuspension>(go);
        Build.Set(suspension, "rccCarControllerV3", rcc);
        Build.Set(suspension, "CentreMass", Build.Go("CentreMass", go));
        var targets = new Dictionary<string, GameObject>();
        foreach (var wheel in Wheels)
        {
            var target = Build.Go(wheel.Name, go);
            target.transform.localPosition = WheelPosition(wheel.X, wheel.Z, size, 0.3f * size + value);
            targets[wheel.Name] = target;
        }
        suspension.FL = targets["FL"];
        suspension.FR = targets["FR"];
        suspension.RL = targets["RL"];
        suspension.RR = targets["RR"];
        suspension.ExtraWheel = new GameObject[0];
        return go;
    }
}
