using UnityEngine;

public class AndroidIglooImageFixUnity5_3 : MonoBehaviour {

    public Vector3 m_Rotation;

    public Vector3 m_Scale;

	// Use this for initialization
	void Start () {
        // Overwrites the prefab's scale and rotation once at start; an unset m_Scale of zero
        // collapses the object.
        transform.localScale = m_Scale;
        transform.localRotation = Quaternion.Euler(m_Rotation);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
