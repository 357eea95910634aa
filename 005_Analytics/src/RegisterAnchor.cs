/*
 * Registers this GameObject under AnchorType with the AnchorHandler on itself or its nearest
 * parent during Awake.
 */
using UnityEngine;

public class RegisterAnchor : MonoBehaviour 
{
    public EAnchorType AnchorType;
	
	void Awake ()
    {
        AnchorHandler anchorHandler = (AnchorHandler)this.GetComponentInParent<AnchorHandler>();

        anchorHandler.RegisterAnchor(AnchorType, this.gameObject);
	}
}
