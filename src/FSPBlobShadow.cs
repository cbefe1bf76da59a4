/*
 * Holds a single ShadowProjector reference, set in the Inspector or by other code.
 */
using UnityEngine;

public class FSPBlobShadow : MonoBehaviour
{
	public ShadowProjector blobShadow;
}
