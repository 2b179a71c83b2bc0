/*
 * Stand-in for the nend ad SDK's icon-ad component (NendUnityPlugin.AD.NendAdIcon).
 * Here it is a type only (AdManager holds a field of it); it shows nothing.
 */
using UnityEngine;

namespace NendUnityPlugin.AD
{
	public class NendAdIcon : MonoBehaviour
	{
	}
}
