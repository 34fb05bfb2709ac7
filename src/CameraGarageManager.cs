/*
 * Orbits a garage camera around a target car on every physics step, using one of three modes: a
 * fixed start view, a slow automatic orbit or a mouse-driven orbit. FixedUpdate wraps and clamps
 * the shared yaw and pitch, then picks the mode. StartCam holds until a one-second coroutine sets
 * _startPassed. After that, the mode follows _isTap, which DoFreeCam sets while the left mouse
 * button is dragged. Every mode ends in DoFreeCam, which places the camera behind Target and reads
 * Target's position, so a target must be set before the first step. OnDisable resets all angles
 * and flags, so the next enable starts from StartCam again.
 */
using UnityEngine;

public class CameraGarageManager : MonoBehaviour
{
    public enum CamType
    {
        BodyCam,
        AutoCam,
        StartCam
    }

    public GameObject Target;
    /// <summary>
    /// Smoothed camera distance, eased each step toward _distanceCam.
    /// </summary>
    private float _currentDistanceCam;
    private float _distanceCam;
    /// <summary>
    /// Yaw in degrees, kept in 0..360; _rotY is the pitch, clamped to -2..70.
    /// </summary>
    private float _rotX;
    private float _rotY;

    [SerializeField]
    private float _speedRotationCam = 3f;

    [SerializeField]
    private float _mouseSpeed = 2f;
    [SerializeField]
    private float _mouseScrollSpeed = 2f;
    [SerializeField]
    private float _bodyMinDistance = 6f;
    [SerializeField]
    private float _bodyMinDistanceTruck = 8f;
    [SerializeField]
    private float _bodyMaxDistance = 9f;

    private bool _isTap;
    private Vector3 _mouseDownPos;
    private float _minDistance;
    private float _maxDistance;
    private bool _startPassed;
    private bool _isAutoCamActive;

    public CamType _camType;

    private void OnEnable()
    {
        // Every enable starts in the fixed start view.
        _camType = CamType.StartCam;
        
    }

    void FixedUpdate()
    {
        // One wrap per step. For example, 361.5 becomes 1.5 and -0.4 becomes 359.6.
        if (_rotX > 360)
        {
            _rotX -= 360.0f;
        }
        if (_rotX < 0)
        {
            _rotX += 360.0f;
        }
        _rotY = Mathf.Clamp(_rotY, -2.0f, 70.0f);

        if (_startPassed)
        {
            // Once the start delay has passed, a left-button drag switches to BodyCam and
            // releasing it returns to AutoCam.
            _camType = _isTap == true ? CamType.BodyCam : CamType.AutoCam;
        }
        switch (_camType)
        {
            case CamType.BodyCam:
                // From here on, DoFreeCam uses the smoothed zoom distance instead of the fixed 6
                // or 8. The flag stays set until OnDisable.
                _isAutoCamActive = true;
                DoFreeCam(_speedRotationCam);
                break;
            case CamType.AutoCam:
                AutoRotationCamera();
                break;
            case CamType.StartCam:
                StartCamPosition();
                        break;
        }
    }

    /// <summary>
    /// Передаем позицию камере
    /// </summary>
    /// <param name="target"></param>
    public void GetCameraPosition(GameObject target)
    {
        // Stores the object itself rather than its position, so the orbit follows the target as it
        // moves.
        Target = target;
    }
    /// <summary>
    /// Автоматическое вращение камеры
    /// </summary>
    private void AutoRotationCamera()
    {
        // 0.2 degrees per physics step, which is 10 degrees per second at 50 steps per second.
        _rotX += 0.2f;
        // Pitch is pinned to 10 for trucks and special vehicles and to 5 otherwise, overriding any
        // pitch from dragging.
        _rotY = PlayerData.CarInformation.CurrentCar.CarClass == CarClassEnum.Truck ||
        PlayerData.CarInformation.CurrentCar.CarClass == CarClassEnum.Special ? 10f : 5f;
        DoFreeCam(_speedRotationCam);
    }

    private void OnDisable()
    {
        // Clears state so that re-enabling begins again with the start view.
        ResetPositionCamera();
    }

    private void StartCamPosition()
    {
        DoFreeCam(_speedRotationCam);
        // This runs on every step spent in StartCam, so each step starts another one-second
        // coroutine. Each one sets _startPassed and switches to AutoCam when it finishes.
        StartCoroutine(Cr_TimePosition());
        
    }

    private System.Collections.IEnumerator Cr_TimePosition(){
        // WaitForSeconds counts scaled game time.
        yield return new WaitForSeconds(1f);
        _startPassed = true;
        _camType= CamType.AutoCam;

    }

    private void DoFreeCam(float speedRotation)
    {
        if (PlayerData.CarInformation.CurrentCar.CarClass != CarClassEnum.Truck &&
            PlayerData.CarInformation.CurrentCar.CarClass != CarClassEnum.Special)
        {
            // The minimum zoom is 6 for ordinary cars and 8 for trucks and special vehicles. The
            // maximum is 9 for both.
            _minDistance = _bodyMinDistance;
        }
        else
        {
            _minDistance = _bodyMinDistanceTruck;
        }
        // After a reset to 0, the clamp lifts the distance to the minimum, for example 6 for a
        // car.
        _distanceCam = Mathf.Clamp(_distanceCam, _minDistance, _bodyMaxDistance);
        if (Input.GetMouseButtonDown(0))
        {
            // The press position is the reference point for telling a click apart from a drag.
            _mouseDownPos = Input.mousePosition;
        }
        // While the button is held within 7 pixels of the press point, the method returns before
        // rotating or moving. A plain click therefore neither turns the orbit nor changes _isTap.
        if (Input.GetMouseButton(0) &&
            Vector3.Distance(_mouseDownPos, Input.mousePosition) < 7f)
        {
            return;
        }
        if (_rotX > 360)
        {
            _rotX -= 360.0f;
        }
        if (_rotX < 0)
        {
            _rotX += 360.0f;
        }
        _rotY = Mathf.Clamp(_rotY, -2.0f, 70.0f);
        // Dragging adds mouse deltas scaled by _mouseSpeed. Vertical movement is subtracted from
        // the pitch.
        if (Input.GetMouseButton(0))
        {
            _isTap = true;
            _rotX += Input.GetAxis("Mouse X") * _mouseSpeed;
            _rotY -= Input.GetAxis("Mouse Y") * _mouseSpeed;
        }
        else
        {
            _isTap = false;
        }

        // In FixedUpdate, deltaTime is the fixed step. With a step of 0.02 this closes 14% of the
        // gap each step.
        _currentDistanceCam = Mathf.Lerp(_currentDistanceCam, _distanceCam, 7f * Time.deltaTime);

        if (PlayerData.CarInformation.CurrentCar.CarClass != CarClassEnum.Truck &&
            PlayerData.CarInformation.CurrentCar.CarClass != CarClassEnum.Special)
        {
            // Before the start delay has passed, the rotation snaps to a 5-degree pitch facing
            // forward. Afterwards it slerps toward the angles by speedRotation*deltaTime, for
            // example 3*0.02 = 0.06 per step.
            transform.rotation = _startPassed ?
                Quaternion.Slerp(transform.rotation, Quaternion.Euler(_rotY, _rotX, 0f),
                Time.deltaTime * speedRotation) : Quaternion.Euler(5f, 0f, 0f);
            // The offset (0, 1, -distance) is taken in the camera's new rotation, which puts the
            // camera behind the target and 1 unit up.
            transform.position = _isAutoCamActive ? Target.transform.position + transform.rotation *
                new Vector3(0f, 1f, -_currentDistanceCam) :
                Target.transform.position + transform.rotation * new Vector3(0f, 1f, -6f);
        }
        else
        {
            // Same logic for trucks and special vehicles, with a 10-degree start pitch and a fixed
            // distance of 8.
            transform.rotation = _startPassed ?
                Quaternion.Slerp(transform.rotation, Quaternion.Euler(_rotY, _rotX, 0f),
                Time.deltaTime * speedRotation) : Quaternion.Euler(10f, 0f, 0f);
            transform.position = _isAutoCamActive ? Target.transform.position + transform.rotation *
                new Vector3(0f, 1f, -_currentDistanceCam) :
                Target.transform.position + transform.rotation * new Vector3(0f, 1f, -8f);
        }
        // Detaching every step keeps the camera in world space even if something re-parents it.
        transform.parent = null;
    }

    private void ResetPositionCamera()
    {
        Target = null;
        _isTap = false;
        _startPassed = false; 
        _isAutoCamActive = false;
        _camType = CamType.StartCam;
        _rotX = 0f;
        _rotY = 0f;
        _distanceCam = 0f;

         // Restores the start pitch for the current vehicle class so the first StartCam frame
         // matches it.
         transform.rotation =  PlayerData.CarInformation.CurrentCar.CarClass == CarClassEnum.Truck || 
            PlayerData.CarInformation.CurrentCar.CarClass == CarClassEnum.Special ? Quaternion.Euler(10f, 0f, 0f) : Quaternion.Euler(5f, 0f, 0f);
    }
}
