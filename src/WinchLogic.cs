/*
 * Runs a winch between the player's car and a tapped object. While attaching is enabled, a touch
 * ray that hits inputMask anchors the cable at the hit point, and while the drag button is held
 * the car is pulled toward that point. _hit holds the anchor shared by the attach, draw and pull
 * steps. The line is redrawn every frame from the car's PlayerWinch child to the anchor, or
 * collapsed to one point when detached. CanAttach enables attaching after 0.3 seconds. Pulling
 * stops below 2 or above 70 units.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(LineRenderer))]
public class WinchLogic : MonoBehaviour
{
    private static WinchLogic _instance = null;

    public static WinchLogic instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<WinchLogic>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Overwritten in Start with 12 times the car's mass.
    /// </summary>
    public float dragForce;
    public Button dragButton;
    public Button stopButton;
    public LayerMask inputMask;
    public LayerMask groundMask;
    private RaycastHit _hit;
    private Ray _ray;
    private Transform _playerWinchPoint;
    private LineRenderer _lineRenderer;
    private Vector3[] _positions;
    /// <summary>
    /// _attached means an anchor is set. _updateDrag means the drag button is held. _canAttach
    /// means touches are accepted.
    /// </summary>
    private bool _attached;
    private bool _updateDrag;
    private bool _canAttach;
    private Rigidbody _playerBody;
    private EventTrigger _eventTrigger;
    private RCC_CarControllerV3 _rcc;

    /// <summary>
    /// Raised only after a touch attach, not after the GameObject overload.
    /// </summary>
    public Action AttachTreeAction;

    public bool Attached
    {
        get
        {
            return _attached;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Transform.Find without a path searches only direct children of the player transform.
        _playerWinchPoint = GameManager.Instance.PlayerTransform.Find("PlayerWinch");
        _playerBody = GameManager.Instance.PlayerTransform.gameObject.GetComponent<Rigidbody>();
        _rcc = GameManager.Instance.PlayerTransform.gameObject.GetComponent<RCC_CarControllerV3>();
        _lineRenderer = GetComponent<LineRenderer>();
        _attached = false;
        _updateDrag = false;
        _eventTrigger = dragButton.GetComponent<EventTrigger>();
        // For example, a mass of 1500 gives 18000.
        dragForce = _playerBody.mass * 12;

        // Without a winch point, the component removes itself and does nothing further.
        if (!_playerWinchPoint)
        {
            Debug.LogError("WINCH ERROR");
            Destroy(this);
            return;
        }

        // Both ends start at the winch point, so the line is invisible until something is
        // attached.
        _positions = new Vector3[2] { _playerWinchPoint.position, _playerWinchPoint.position };
        DrawWinch();
        DragButtonLogic();
    }

    private void DrawWinch()
    {
        _positions[0] = _playerWinchPoint.position;

        if (_attached)
        {
            // The far end is the anchor, possibly lowered by AttachWinch.
            _positions[1] = _hit.point;
        }
        else
        {
            _positions[1] = _playerWinchPoint.position;
        }

        _lineRenderer.SetPositions(_positions);
        _lineRenderer.SetWidth(0.1f, 0.1f);
    }

    private void Update()
    {
        if (_canAttach)
        {
            // Each touch casts a ray up to 70 units against inputMask. A hit anchors the cable and
            // raises AttachTreeAction.
            for (var i = 0; i < Input.touchCount; ++i)
            {
                _ray = Camera.main.ScreenPointToRay(Input.touches[i].position);
                if (Physics.Raycast(_ray, out _hit, 70, inputMask))
                {
                    AttachWinch();

                    if (AttachTreeAction != null)
                    {
                        AttachTreeAction();
                    }

                }
            }
        }
        // Redrawn every frame so the near end follows the moving car.
        DrawWinch();
    }

    private void AttachWinch()
    {
        Debug.Log("The Winch's been attached to " + _hit.transform.gameObject.name);

        // If there is no ground within 3 units below the hit, the anchor drops 2.5 units. For
        // example, a hit at y = 10 with no ground down to y = 7 moves the anchor to y = 7.5.
        if (!Physics.Raycast(_hit.point, -Vector3.up, 3, groundMask))
        {
            _hit.point -= Vector3.up * 2.5f;
            Debug.Log("Correction");
        }

        // Attaching stops accepting touches until CanAttach(true) runs again.
        _attached = true;
        _canAttach = false;
    }

    public void AttachWinch(GameObject obj)
    {
        // The ray starts 2 units behind the object along world Z and points along +Z. The first
        // collider it meets within 500 units becomes the anchor.
        _ray = new Ray(
            obj.transform.position + Vector3.forward * -2f,
            obj.transform.position + Vector3.forward * 2f - obj.transform.position);
        // A miss leaves nothing to attach to.
        if (Physics.Raycast(_ray, out _hit, 500))
        {
            AttachWinch();
        }
    }

    private void FixedUpdate()
    {
        if (_updateDrag && _attached)
        {

            // Ограничиваем длинну троса (Отдаление персонажа)
            float distanceTo = Vector3.Distance(_playerWinchPoint.position, _hit.point);

            // The pull ends when the cable exceeds 70 or the car comes within 2 of the anchor.
            if (distanceTo > 70 || distanceTo < 2)
            {
                InvokeStopButton();
                return;
            }

            Vector3 dir = (_hit.point - _playerWinchPoint.position).normalized;

            // Velocity is replaced each step with 0.8 units per second toward the anchor, and the
            // force below is then added.
            _playerBody.velocity = dir * 0.8f;

            // With the Acceleration mode, mass is ignored, so the default TESTFLoat adds 1 unit
            // per second squared toward the anchor.
            _playerBody.AddForceAtPosition(dir * TESTFLoat, _hit.point, TESTFORSEMODE);

            AudioManager.instance.PlaySound("hydraulic");
        }
        else
        {
            // When not pulling, the audio manager's clip is stopped on every step.
            AudioManager.instance.StopSoundClip();
        }

        // Ограничиваем длинну троса (Отдаление персонажа)
        if (_attached)
        {
            // Even without pulling, a cable longer than 70 detaches and clicks the stop button.
            float distance = Vector3.Distance(_playerWinchPoint.position, _hit.point);

            if (distance > 70)
            {
                InvokeStopButton();
                return;
            }
        }
    }

    public void DragButtonLogic()
    {
        // Holding the drag button sets _updateDrag through PointerDown and PointerUp entries. Each
        // call adds another pair of entries.
        EventTrigger.Entry down = new EventTrigger.Entry();
        down.eventID = EventTriggerType.PointerDown;
        down.callback.AddListener((data) => _updateDrag = true);
        _eventTrigger.triggers.Add(down);

        down = new EventTrigger.Entry();
        down.eventID = EventTriggerType.PointerUp;
        down.callback.AddListener((data) => _updateDrag = false);
        _eventTrigger.triggers.Add(down);
    }

    public void InvokeStopButton()
    {
        StopDragging();
        // Runs the stop button's onClick listeners as if the button had been clicked.
        stopButton.onClick.Invoke();
    }

    public void StopDragging()
    {
        _updateDrag = false;
        _attached = false;
        _canAttach = false;
        // Also cancels a pending CanAttachTrue.
        CancelInvoke();
    }

    public void CanAttach(bool attach)
    {
        if (attach)
        {
            // Touches become active after 0.3 seconds unless CanAttach(false) or StopDragging
            // cancels the invoke first.
            Invoke("CanAttachTrue", 0.3f);
        }
        else
        {
            // Also cancels a pending delayed enable.
            _canAttach = false;
            CancelInvoke();
        }
    }

    void CanAttachTrue()
    {
        _canAttach = true;
    }

    /// <summary>
    /// Tuning values for the force added in FixedUpdate.
    /// </summary>
    public float TESTFLoat = 1f;
    public ForceMode TESTFORSEMODE = ForceMode.Acceleration;
}
