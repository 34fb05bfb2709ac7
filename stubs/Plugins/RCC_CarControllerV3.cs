// Stand-in for the car-physics asset's RCC_CarControllerV3 (Realistic Car Controller), written
// from the game's calls only; not the asset's code. Straight-line driving only: gas from the
// "Vertical" axis pushes the Rigidbody along the car's forward axis, limited by the wheels' grip
// and capped at maxspeed; no steering, suspension or wheel simulation.
using System;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class RCC_CarControllerV3 : MonoBehaviour
{
    // Engine torque passes through a fixed gear and final drive and the wheel radius; those are
    // folded into this one factor from torque to driving force.
    private const float TorqueToForce = 4f;
    // Braking deceleration at brakeInput 1, in m/s^2.
    private const float BrakeDeceleration = 10f;
    // Grip 1 (full friction stiffness) lets the wheels carry up to 1 g.
    private const float Gravity = 9.81f;

    public RCC_WheelCollider FrontLeftWheelCollider;
    public RCC_WheelCollider FrontRightWheelCollider;
    public RCC_WheelCollider RearLeftWheelCollider;
    public RCC_WheelCollider RearRightWheelCollider;
    public RCC_WheelCollider[] ExtraRearWheelsCollider = new RCC_WheelCollider[0];

    public bool canControl = true;
    public bool AIController;
    public bool engineRunning;
    public bool semiAutomaticGear;

    /// <summary>
    /// Top speed in km/h.
    /// </summary>
    public float maxspeed = 220f;
    public float orgMaxSpeed;
    public float engineTorque = 2000f;
    public int totalGears = 6;
    public int currentGear;
    public float gearShiftingDelay = 0.35f;
    public bool difflock;
    public float biasedWheelTorque = 100f;

    /// <summary>
    /// Current speed in km/h.
    /// </summary>
    public float speed;
    public float gasInput;
    /// <summary>
    /// Brakes on the next physics step, then goes back to 0.
    /// </summary>
    public float brakeInput;

    public bool lowBeamHeadLightsOn;
    public bool highBeamHeadLightsOn;

    /// <summary>
    /// Raised with the first contact point of each collision.
    /// </summary>
    public Action<Vector3> CollisionAction;

    private Rigidbody _rigidbody;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
        orgMaxSpeed = maxspeed;
    }

    public void StartEngine()
    {
        engineRunning = true;
    }

    public void KillEngine()
    {
        engineRunning = false;
    }

    /// <summary>
    /// Picks the gear from the speed: the range up to maxspeed is split evenly between the gears.
    /// </summary>
    public void GearBox()
    {
        var gearSpan = maxspeed / totalGears;
        currentGear = Mathf.Clamp((int)(speed / gearSpan), 0, totalGears - 1);
    }

    private void FixedUpdate()
    {
        var dt = Time.fixedDeltaTime;
        var velocity = _rigidbody.velocity;

        gasInput = engineRunning && canControl ? Input.GetAxis("Vertical") : 0f;
        if (gasInput != 0f)
        {
            var forwardSpeed = Vector3.Dot(velocity, transform.forward) * 3.6f;
            // Past the top speed in the driving direction the engine adds nothing.
            if (Mathf.Abs(forwardSpeed) < maxspeed || Mathf.Sign(forwardSpeed) != Mathf.Sign(gasInput))
            {
                var acceleration = engineTorque * TorqueToForce * gasInput / _rigidbody.mass;
                var traction = Grip() * Gravity;
                acceleration = Mathf.Clamp(acceleration, -traction, traction);
                velocity += transform.forward * (acceleration * dt);
            }
        }

        if (brakeInput > 0f)
        {
            velocity = Vector3.MoveTowards(velocity, Vector3.zero, brakeInput * BrakeDeceleration * dt);
            brakeInput = 0f;
        }

        _rigidbody.velocity = velocity;
        speed = velocity.magnitude * 3.6f;
        GearBox();
    }

    /// <summary>
    /// Average forward friction stiffness of the four wheels.
    /// </summary>
    private float Grip()
    {
        return (FrontLeftWheelCollider.forwardFrictionCurve.stiffness
                + FrontRightWheelCollider.forwardFrictionCurve.stiffness
                + RearLeftWheelCollider.forwardFrictionCurve.stiffness
                + RearRightWheelCollider.forwardFrictionCurve.stiffness) / 4f;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (CollisionAction != null)
        {
            CollisionAction(collision.contacts[0].point);
        }
    }
}
