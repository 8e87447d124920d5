/*
 * Holds the shootable piece templates in containers and tracks the selected one, starting at index
 * 0. Digit key 1 picks container 0, key 2 picks container 1, and so on. Each press raises
 * OnSelectionChangedEvent with the new selection, even when the selection is unchanged.
 */
using UnityEngine;

public class ShootableObjectInventory : SingletonMonoBehaviour<ShootableObjectInventory>
{
    public delegate void SelectionChangedDelegate(ShootableObjectContainer shootableObjectContainer);

    public event SelectionChangedDelegate OnSelectionChangedEvent;

    [SerializeField]
    private ShootableObjectContainer[] _containers;

    private int _selectedIndex;

    public ShootableObjectContainer SelectedContainer
    {
        // Throws if _containers is empty, since index 0 is read regardless.
        get { return _containers[_selectedIndex]; }
    }

    private void Update()
    {
        for (int i = 0, len = _containers.Length; i < len; i++)
        {
            if (Input.GetKeyDown(KeyCode.Alpha1 + i))
            {
                _selectedIndex = i;

                if (OnSelectionChangedEvent != null)
                {
                    OnSelectionChangedEvent(SelectedContainer);
                }
            }
        }
    }

    [System.Serializable]
    public class ShootableObjectContainer
    {
        [SerializeField]
        private ShootableObject _shootableObject;

        public ShootableObject ShootableObject
        {
            get { return _shootableObject; }
        }
    }
}
