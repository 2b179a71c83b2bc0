/*
 * Stand-in for the i-mobile ad SDK's Unity module (ADModuleForIMobile).
 * Here it is a type only (AdManager holds fields of it that it never uses); it shows nothing.
 */
using UnityEngine;

public class ADModuleForIMobile : MonoBehaviour
{
}
