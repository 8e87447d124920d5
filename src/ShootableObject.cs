/*
 * On the first frame its Rigidbody sleeps, the piece marks itself DoneMoving, plays the impact
 * sound, shakes the camera and raises OnDoneMovingEvent with itself.
 */
using UnityEngine;

public class ShootableObject : MonoBehaviour
{
    public delegate void DoneMovingDelegate(ShootableObject shootableObject);

    public event DoneMovingDelegate OnDoneMovingEvent;

    [SerializeField]
    private ObjectType _type;

    private Rigidbody _rigidbody;

    public ObjectType Type
    {
        get { return _type; }
    }

    public bool DoneMoving { get; private set; }

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
    }

    private void Update()
    {
        // DoneMoving is never cleared here, so this runs at most once per object.
        if (DoneMoving || !_rigidbody.IsSleeping())
        {
            return;
        }

        DoneMoving = true;
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySoundEffect(AudioManager.SoundEffectType.Impact);
        SingletonMonoBehaviour<CameraController>.Instance.Screenshake(0.1f, 0.2f);

        if (OnDoneMovingEvent != null)
        {
            OnDoneMovingEvent(this);
        }
    }
}
