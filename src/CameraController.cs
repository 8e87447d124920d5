/*
 * Orbits the camera around a focus transform from keyboard and axis input. Speed builds while
 * input is held, decays toward zero and is capped, and pitch is kept between 20 and 60 degrees. It
 * also offers a screen shake that stacks when called again mid-shake; a coroutine jitters the
 * camera's local position and restores it afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraController : SingletonMonoBehaviour<CameraController>
{
    [SerializeField]
    private Transform _focus;
    [SerializeField]
    private float _rotateAcceleration;
    [SerializeField]
    private float _rotateDeceleration;
    [SerializeField]
    private float _maxSpeed;

    /// <summary>
    /// Rotation speed in degrees per frame: x drives yaw and y drives pitch.
    /// </summary>
    private Vector2 _rotateSpeed;

    private float _screenshakeIntensity;
    private float _screenshakeTime;

    private Coroutine _screenshakeRoutine;

    protected override void Awake()
    {
        // Runs the base Awake first, then turns on the depth texture for this Camera.
        base.Awake();
        GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
    }

    private void Update()
    {
        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
        {
            _rotateSpeed.x += _rotateAcceleration * Time.deltaTime;
        }

        if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
        {
            _rotateSpeed.x -= _rotateAcceleration * Time.deltaTime;
        }

        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
        {
            _rotateSpeed.y += _rotateAcceleration * Time.deltaTime;
        }

        if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
        {
            _rotateSpeed.y -= _rotateAcceleration * Time.deltaTime;
        }

        // Analog axes add to the same speeds as the keys, with horizontal negated to match the A/D
        // sign convention.
        _rotateSpeed.x += _rotateAcceleration * Time.deltaTime * -Input.GetAxis("Horizontal");
        _rotateSpeed.y += _rotateAcceleration * Time.deltaTime * Input.GetAxis("Vertical");

        // Pitch is clamped to 20..60 degrees every frame, while yaw changes freely.
        var xRot = Mathf.Clamp(_focus.transform.rotation.eulerAngles.x + _rotateSpeed.y, 20, 60);
        var yRot = _focus.transform.rotation.eulerAngles.y + _rotateSpeed.x;

        _focus.transform.rotation = Quaternion.Euler(xRot, yRot, 0);

        // Decay comes after the rotation is applied, so one frame of input still moves the camera,
        // e.g. acceleration 10 and deltaTime 0.02 add 0.2 degrees for that frame.
        _rotateSpeed = new Vector2(DecreaseSpeed(_rotateSpeed.x), DecreaseSpeed(_rotateSpeed.y));
    }

    public void Screenshake(float intensity, float length)
    {
        // While a shake is running, intensities add and the remaining time becomes the longer of
        // the two, e.g. 0.1 with 0.2 s left plus a call of (0.2, 0.5) gives 0.3 for 0.5 s. No
        // second coroutine is started.
        if (_screenshakeTime > 0)
        {
            _screenshakeIntensity += intensity;
            _screenshakeTime = Mathf.Max(_screenshakeTime, length); 
        }
        else
        {
            _screenshakeTime = length;
            _screenshakeIntensity = intensity;
            StartCoroutine(ScreenshakeRoutine());
        }
    }

    private float DecreaseSpeed(float speed)
    {
        // Moves speed toward zero by deceleration times deltaTime, then clamps it to ±_maxSpeed,
        // so the cap also limits speed built up from input.
        return Mathf.Clamp(Mathf.MoveTowards(speed, 0, _rotateDeceleration * Time.deltaTime), -_maxSpeed, _maxSpeed);
    }

    private IEnumerator ScreenshakeRoutine()
    {
        // The position at the start of the shake is the rest position restored when the time runs
        // out.
        var startPosition = transform.localPosition;

        while(_screenshakeTime > 0)
        {
            transform.localPosition = startPosition + Random.insideUnitSphere * _screenshakeIntensity;
            _screenshakeTime -= Time.deltaTime;
            yield return null;
        }

        transform.localPosition = startPosition;
    }
}
