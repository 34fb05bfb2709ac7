/*
 * Adjusts an RCC-driven car for mud and drives its dirt particles and mud sound. Start caches the
 * car controller, rigidbody, original drag and the four wheel colliders. Each frame, Update first
 * sets drag, brake torque, engine torque, max speed and tyre friction according to inDirt, lowGear
 * and the tyre-release scrollbar, then runs the particles and audio. Init must run before DiffLock
 * or LowGear, because those methods use the button objects it stores. LowGear's speed cap persists
 * because DirtLogics restores max speed only outside low gear.
 */
using UnityEngine;
using UnityEngine.UI;

public class OffroadCarController : MonoBehaviour
{
    RCC_CarControllerV3 rcc;
    /// <summary>
    /// Chooses the mud branch in DirtLogics and DirtParticlesLogics every frame. This class sets it
    /// only to false, in Start; being public, other code can set it.
    /// </summary>
    public bool inDirt;
    GameObject lowOnButton, lowOffButton, diffLockOnButton, diffLockOffButton;
    RCC_MobileButtons mobileButtons;
    /// <summary>
    /// Update indexes this array every frame, so it must be assigned in the Inspector.
    /// </summary>
    public ParticleSystem[] dirtParaicles;
    RCC_WheelCollider FLWheel, FRWheel, RLWheel, RRWheel;
    Rigidbody carRB;
    /// <summary>
    /// Read once in Start, so the drag of 2 applied in dirt can be undone when the car leaves it.
    /// </summary>
    float carDrag;
    /// <summary>
    /// Set only by Init; it is the base for engine torque in DirtLogics and stays 0 if Init is
    /// never called.
    /// </summary>
    float originalPower;
    /// <summary>
    /// Not set in this class; LowGear restores max speed to it and DirtLogics halves it in dirt.
    /// </summary>
    public float originalMaxSpeed;
    public bool isWheelLow;
    [SerializeField]
    Transform dirtParent;
    /// <summary>
    /// Flipped by DiffLock even for trucks, whose RCC settings are left alone.
    /// </summary>
    bool diffLock;
    public bool lowGear;
    bool isTires;
    bool rain
    {
        get
        {
            return GameManager.Instance.rain;
        }
    }
    /// <summary>
    /// Stores the button objects and base engine power that DiffLock, LowGear and DirtLogics rely
    /// on.
    /// </summary>
    public void Init(GameObject lowOnButton, GameObject lowOffButton, GameObject diffLockOnButton, GameObject diffLockOffButton, float originalPower)
    {
        this.lowOnButton = lowOnButton;
        this.lowOffButton = lowOffButton;
        this.diffLockOnButton = diffLockOnButton;
        this.diffLockOffButton = diffLockOffButton;
        this.originalPower = originalPower;

    }
   /// <summary>
   /// Deactivates the children of "DirtParticles" except the last, because the loop stops one short
   /// of childCount. It does nothing when no such child exists.
   /// </summary>
   public void OffParticleDirt()
    {
        Transform find = transform.Find("DirtParticles") ;
        if (find != null)
        {
            for (int i = 0; i < find.childCount - 1; i++)
            {
                find.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Player-driven, non-AI cars are switched to semi-automatic gears here.
    /// </summary>
    void Start()
    {
        rcc = transform.GetComponent<RCC_CarControllerV3>();
        carRB = GetComponent<Rigidbody>();
        carDrag = carRB.drag;
        FLWheel = rcc.FrontLeftWheelCollider.GetComponent<RCC_WheelCollider>();
        FRWheel = rcc.FrontRightWheelCollider.GetComponent<RCC_WheelCollider>();
        RLWheel = rcc.RearLeftWheelCollider.GetComponent<RCC_WheelCollider>();
        RRWheel = rcc.RearRightWheelCollider.GetComponent<RCC_WheelCollider>();
        if (rcc.AIController == false && rcc.canControl)
        {
            rcc.semiAutomaticGear = true;
        }

        mobileButtons = FindObjectOfType<RCC_MobileButtons>();

        inDirt = false;

    }

    /// <summary>
    /// Fallback that DirtLogics calls when the front-left reference is missing. It refetches the
    /// controller, activates the dirt children except the last, and recaches all four wheels.
    /// </summary>
    void GetWheel()
    {
        rcc = transform.GetComponent<RCC_CarControllerV3>();

        Transform find = transform.Find("DirtParticles");
        // The loop stops at childCount minus 1, so the last child is not changed; OffParticleDirt
        // uses the same bound.
        for (int i = 0; i < find.childCount - 1; i++)
        {
            find.GetChild(i).gameObject.SetActive(true);
        }
        FLWheel = rcc.FrontLeftWheelCollider.GetComponent<RCC_WheelCollider>();
        FRWheel = rcc.FrontRightWheelCollider.GetComponent<RCC_WheelCollider>();
        RLWheel = rcc.RearLeftWheelCollider.GetComponent<RCC_WheelCollider>();
        RRWheel = rcc.RearRightWheelCollider.GetComponent<RCC_WheelCollider>();
    }

    /// <summary>
    /// The button shown depends on the state before the toggle: when locked, the off button is
    /// activated. For trucks the method returns after flipping the flag. Otherwise unlocking sets
    /// biased wheel torque to 60 and locking sets it to 50.
    /// </summary>
    public void DiffLock()
    {
        if (diffLock )
        {
            diffLockOnButton.SetActive(false);
            diffLockOffButton.SetActive(true);
        }
        else
        {
            diffLockOnButton.SetActive(true);
            diffLockOffButton.SetActive(false);
        }


        if (diffLock == true )
        {
            diffLock = false;
            if (PlayerData.CarInformation.CurrentCar.CarClass == CarClassEnum.Truck)
            {
                return;
            }
            rcc.difflock = false;
            rcc.biasedWheelTorque = 60f;
            diffLock = false;
        }
        else
        {
            diffLock = true;
            if (PlayerData.CarInformation.CurrentCar.CarClass == CarClassEnum.Truck)
            {
                return;
            }
            rcc.biasedWheelTorque = 50f;
            rcc.difflock = true;
            diffLock = true;
        }
    }

    /// <summary>
    /// Entering low gear caps max speed at 5, with 2 gears and a 0.012 shift delay. Leaving
    /// restores originalMaxSpeed, 5 gears and a 0.069 delay. Both directions zero orgMaxSpeed.
    /// </summary>
    public void LowGear()
    {
        if (lowGear )
        {
            lowOnButton.SetActive(false);
            lowOffButton.SetActive(true);
        }
        else
        {
            lowOnButton.SetActive(true);
            lowOffButton.SetActive(false);
        }
        if (lowGear == true)
        {
            rcc.maxspeed = originalMaxSpeed;
            lowGear = false;
            rcc.orgMaxSpeed = 0;
            rcc.totalGears = 5;
            rcc.gearShiftingDelay = 0.069f;
        }
        else
        {
            rcc.maxspeed = 5; 
            rcc.orgMaxSpeed = 0;
            rcc.totalGears = 2;
            rcc.gearShiftingDelay = 0.012f;


            lowGear = true;
        }

    }

    /// <summary>
    /// DirtLogics runs before the particles, so particle decisions see this frame's physics
    /// settings.
    /// </summary>
    void Update()
    {
        DirtLogics();       

        DirtParticlesLogics();
    }

    /// <summary>
    /// Settings are applied in layers, and later writes override earlier ones. In dirt with gas at
    /// or below 0.1, velocity is zeroed and all wheels get 10,000,000 brake torque. Outside low
    /// gear this is then overwritten by 100,000. Outside dirt, friction and brake torque are left
    /// as last set.
    /// </summary>
    public void DirtLogics()
    {
        if (inDirt)
        {
            if (rcc.gasInput <= 0.1f)
            {
                carRB.velocity = Vector3.zero;
                Debug.Log("DDDDDDDDDDDD");
                // Only the front-left wheel is checked before refetching all four.
                if (!FLWheel)
                {
                    GetWheel();
                }
                FLWheel.wheelCollider.brakeTorque = 10000000;
                FRWheel.wheelCollider.brakeTorque = 10000000;
                RLWheel.wheelCollider.brakeTorque = 10000000;
                RRWheel.wheelCollider.brakeTorque = 10000000;
            }

            carRB.drag = 2;
            if (lowGear == false)
            {
                if (!FLWheel)
                {
                    GetWheel();
                }
                FLWheel.wheelCollider.brakeTorque = 100000;
                FRWheel.wheelCollider.brakeTorque = 100000;
                RLWheel.wheelCollider.brakeTorque = 100000;
                RRWheel.wheelCollider.brakeTorque = 100000;


                // Example: originalPower 900 gives engine torque 10, and originalMaxSpeed 120
                // gives a cap of 60.
                rcc.engineTorque = originalPower / 90;
                rcc.maxspeed = originalMaxSpeed / 2;

                // Above speed 15 the tyres get 0.3 stiffness, otherwise 0.2.
                if (rcc.speed > 15)
                {
                    ApplyFrictionToALLWheel(0.3f, 0.3f);
                }
                else
                {
                    ApplyFrictionToALLWheel(0.2f, 0.2f);
                }


                // A scrollbar value below 0.65 reapplies the same mud settings. At 0.65 or above,
                // full torque and 0.5 or 0.4 stiffness return, while the halved speed cap and
                // 100,000 braking remain. The mobile buttons object must exist, since it is found
                // once in Start.
                if (mobileButtons.tireReleaseScrollbar.value < 0.65)
                {
                    if (!FLWheel)
                    {
                        GetWheel();
                    }
                    FLWheel.wheelCollider.brakeTorque = 100000;
                    FRWheel.wheelCollider.brakeTorque = 100000;
                    RLWheel.wheelCollider.brakeTorque = 100000;
                    RRWheel.wheelCollider.brakeTorque = 100000;
                    rcc.engineTorque = originalPower / 90;
                    rcc.maxspeed = originalMaxSpeed / 2;

                    if (rcc.speed > 15)
                    {
                        ApplyFrictionToALLWheel(0.3f, 0.3f);
                    }
                    else
                    {
                        ApplyFrictionToALLWheel(0.2f, 0.2f);
                    }
                }
                else
                {
                    rcc.engineTorque = originalPower;
                    if (rcc.speed > 15)
                    {
                        ApplyFrictionToALLWheel(0.5f, 0.5f);
                    }
                    else
                    {
                        ApplyFrictionToALLWheel(0.4f, 0.4f);
                    }
                }


            }
            else
            {
                // In low gear in dirt, torque is full and no brake torque is set in this branch.
                rcc.engineTorque = originalPower;
                if (rcc.speed > 15)
                {
                    ApplyFrictionToALLWheel(0.5f, 0.5f);
                }
                else
                {
                    ApplyFrictionToALLWheel(0.4f, 0.4f);
                }
            }
        }
        else
        {

            carRB.drag = carDrag;
            // Outside low gear, torque and max speed are restored; in low gear, LowGear's cap of 5
            // is kept.
            if (lowGear == false)
            {
                rcc.engineTorque = originalPower;
                rcc.maxspeed = originalMaxSpeed;
            }           
        }
    }

    /// <summary>
    /// Multiplying velocity by 0.98 each physics step leaves about 0.364 of it after 50 steps,
    /// ignoring other forces (0.98^50 ≈ 0.364).
    /// </summary>
    void FixedUpdate()
    {
        if (lowGear)
        {
            carRB.velocity = carRB.velocity * 0.98f;
        }
    }
    void ApplyFrictionToALLWheel(float forwardFriction, float sidewaysFriction)
    {
        ApplyFrictionToWheel(FLWheel, forwardFriction, sidewaysFriction);
        ApplyFrictionToWheel(FRWheel, forwardFriction, sidewaysFriction);
        ApplyFrictionToWheel(RLWheel, forwardFriction, sidewaysFriction);
        ApplyFrictionToWheel(RRWheel, forwardFriction, sidewaysFriction);
    }
    /// <summary>
    /// Only the stiffness of both friction curves changes; the other curve values stay as they
    /// were.
    /// </summary>
    void ApplyFrictionToWheel(RCC_WheelCollider rccWheel, float forwardFriction, float sidewaysFriction)
    {
        rccWheel.forwardFrictionCurve.stiffness = forwardFriction;
        rccWheel.sidewaysFrictionCurve.stiffness = sidewaysFriction;
    }

    /// <summary>
    /// In dirt below speed 40, each system is activated and emitting while the car moves. With gas
    /// above 0.05 it emits at rate 25, start speed 4 and size 0.5; otherwise at rate 5, start speed
    /// 5 and size 0.7. At speed 40 or more emission stops but the sound is left playing. Outside
    /// dirt, every system stops emitting and is deactivated, and the mud sound is stopped.
    /// </summary>
    public void DirtParticlesLogics()
    {
        if (inDirt)
        {
            for (int i = 0; i < dirtParaicles.Length; i++)
            {
                if (rcc.speed < 40)
                {
                    // The isPlaying check keeps the per-particle loop from restarting the sound
                    // that is already playing.
                    if (rcc.speed > 0 && rcc.gasInput > 0.05f && GameManager.Instance.MudAudioSource != null && !GameManager.Instance.MudAudioSource.isPlaying )
                    {
                        GameManager.Instance.MudAudioSource.Play();
                    }
                    if (!dirtParaicles[i].gameObject.activeSelf && rcc.speed > 0)
                    {
                        dirtParaicles[i].gameObject.SetActive(true);
                    }
                    if (!dirtParaicles[i].enableEmission && rcc.speed > 0)
                    {
                        dirtParaicles[i].enableEmission = true;
                    }
                    if (rcc.gasInput > 0.05f)
                    {
                        dirtParaicles[i].emissionRate = 25;
                        dirtParaicles[i].startSpeed = 4;
                        dirtParaicles[i].startSize = 0.5f;
                    }
                    else
                    {
                        dirtParaicles[i].emissionRate = 5;
                        dirtParaicles[i].startSpeed = 5;
                        dirtParaicles[i].startSize = 0.7f;
                    }
                    // This runs after the enable step, so at a speed between 0 and 0.1, such as
                    // 0.05, emission is switched on and then off in the same frame, and the sound
                    // stops.
                    if (dirtParaicles[i].enableEmission && rcc.speed < 0.1f)
                    {
                        dirtParaicles[i].enableEmission = false;
                        if (GameManager.Instance.MudAudioSource != null)
                        {
                            GameManager.Instance.MudAudioSource.Stop();
                        }
                    }
                }
                else
                {  
                    if (dirtParaicles[i].enableEmission )
                    {
                        dirtParaicles[i].enableEmission = false;
                    }
                }          
            }
        }
        else
        {
            for (int i = 0; i < dirtParaicles.Length; i++)
            {
                if (dirtParaicles[i].enableEmission)
                {
                    dirtParaicles[i].enableEmission = false;
                    if (GameManager.Instance && GameManager.Instance.MudAudioSource != null)
                    {
                        GameManager.Instance.MudAudioSource.Stop();
                    }
                }
                if (dirtParaicles[i].gameObject.activeSelf)
                {
                    dirtParaicles[i].gameObject.SetActive(false);
                    if (GameManager.Instance && GameManager.Instance.MudAudioSource != null)
                    {
                        GameManager.Instance.MudAudioSource.Stop();
                    }
                }
            }
        }
    }
}
