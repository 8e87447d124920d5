/*
 * On each Space press, copies the inventory's selected template at the shooter's position and
 * rotation and sets its velocity to forward times _speed, which defaults to 6. It then adds the
 * copy to ShotObjects, plays the pop sound and raises ShootableObjectFiredEvent with the copy.
 */
using System.Collections.Generic;
using UnityEngine;

public class Shooter : SingletonMonoBehaviour<Shooter>
{
    public delegate void ShootableObjectFiredDelegate(ShootableObject shootableObject);

    public event ShootableObjectFiredDelegate ShootableObjectFiredEvent;

    [SerializeField]
    private float _speed = 6f;

    public List<ShootableObject> ShotObjects { get; private set; } = new List<ShootableObject>();

    private void Update()
    {
        if (!Input.GetKeyDown(KeyCode.Space))
        {
            return;
        }

        var prefab = SingletonMonoBehaviour<ShootableObjectInventory>.Instance.SelectedContainer.ShootableObject;
        var shootableObject = Instantiate(prefab, transform.position, transform.rotation);
        // The template must carry a Rigidbody, or GetComponent gives null here.
        shootableObject.GetComponent<Rigidbody>().velocity = transform.forward * _speed;
        ShotObjects.Add(shootableObject);

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySoundEffect(AudioManager.SoundEffectType.Pop);

        if (ShootableObjectFiredEvent != null)
        {
            ShootableObjectFiredEvent(shootableObject);
        }
    }
}
