/*
 * Stand-in for the nend ad SDK's banner component (NendUnityPlugin.AD.NendAdBanner).
 * Here it is a type only (AdManager holds a field of it); it shows nothing.
 */
using UnityEngine;

namespace NendUnityPlugin.AD
{
	public class NendAdBanner : MonoBehaviour
	{
	}
}
