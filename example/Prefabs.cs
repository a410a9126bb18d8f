using EVP;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>The prefabs the scripts load or instantiate: the car, the on-screen controls and the effects.</summary>
public static class Prefabs
{
    public static readonly string[] Cars = { "Car0", "Car1", "Car2", "Car3", "Car4", "Car5", "Car6", "Car7", "Car8", "Car9", "Car10" };

    public static void Register()
    {
        Engine.Build(() =>
        {
            GameObject explosion = Asset("Effects/Explosion", "Explosion");
            GameObject death = Asset("Effects/Death", "DeathEffect");
            GameObject debris = Asset("Effects/WheelDebris", "WheelDebris");
            debris.tag = "wheels";
            foreach (string name in Cars) Engine.RegisterPrefab("Cars/" + name, Car(name, explosion, death, debris));
            Controls();
        });
    }

    static GameObject Asset(string path, string name)
    {
        var go = new GameObject(name);
        Engine.RegisterPrefab(path, go);
        return go;
    }

    /// <summary>A car, each of the same build: inactive until respawn shows it.</summary>
    static GameObject Car(string name, GameObject explosion, GameObject death, GameObject debris)
    {
        var car = new GameObject(name);
        car.tag = "Player";
        car.SetActive(false);
        car.AddComponent<Rigidbody>().mass = 1000;
        BoxCollider body = car.AddComponent<BoxCollider>();
        body.size = new Vector3(2, 1, 4);
        car.AddComponent<VehicleController>();
        var damage = car.AddComponent<DamageManager1>();
        damage.explosionPrefab = explosion;
        damage.effect = death;
        damage.damageConstant = 10;
        damage.damage_wheel = 250;
        damage.damage_ray = 20;
        damage.thrust = 20000;
        damage.frontSensorSideDist = 1;
        damage.NitroPrefab = Scenes.Obj("Nitro", car.transform, false);
        damage.SMOKE1 = Scenes.Obj("Smoke", car.transform, false);
        damage.poine = Scenes.Obj("poine", car.transform).transform;
        damage.poine.localPosition = new Vector3(0, 0, 2);

        GameObject cameraObject = Scenes.Obj("CarCamera", car.transform);
        cameraObject.transform.localPosition = new Vector3(0, 2, -6);
        cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<AudioListener>();
        cameraObject.AddComponent<VehicleCameraController>();

        string[] corners = { "FL", "FR", "RL", "RR" };
        damage.WHEELdest = new GameObject[4];
        damage.wheel_point = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject wheel = Scenes.Obj("Wheel" + corners[i], car.transform);
            wheel.tag = "wheels";
            wheel.transform.localPosition = new Vector3(i % 2 == 0 ? -1 : 1, -0.3f, i < 2 ? 1.5f : -1.5f);
            wheel.AddComponent<DamageManager2>().WHEELAdda = debris;
            damage.WHEELdest[i] = wheel;
            GameObject point = Scenes.Obj("Collider" + corners[i], car.transform);
            point.AddComponent<WheelCollider>();
            damage.wheel_point[i] = point.transform;
        }

        GameObject glass = Scenes.Obj("Glass", car.transform);
        glass.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material("Glass") };
        glass.AddComponent<broken_dlass>();
        return car;
    }

    /// <summary>UI/CarTiltControls: the pedals and arrows, the camera, slow-motion, nitro and refresh buttons.</summary>
    static void Controls()
    {
        GameObject controls = Scenes.UI("CarTiltControls");
        Engine.RegisterPrefab("UI/CarTiltControls", controls);
        Axis("Accelerator", controls.transform, "Vertical", 1);
        Axis("Brake", controls.transform, "Vertical", -1);
        Axis("left", controls.transform, "Horizontal", -1);
        Axis("right", controls.transform, "Horizontal", 1);
        foreach (string name in new[] { "cam", "buttonslow1", "buttonslow2", "buttonslow3", "Nitro Full Big", "Refresh" })
            Scenes.Button(name, controls.transform, null, null);
    }

    static void Axis(string name, Transform parent, string axis, float value)
    {
        GameObject button = Scenes.UI(name, parent);
        button.AddComponent<Image>();
        var touch = button.AddComponent<AxisTouchButton>();
        touch.axisName = axis;
        touch.axisValue = value;
    }
}
