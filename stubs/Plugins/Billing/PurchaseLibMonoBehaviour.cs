/*
 * Stand-in for the in-app billing plugin's base behaviour (PurchaseLibMonoBehaviour),
 * from which PointShopManager derives. Here Awake does nothing.
 */
using UnityEngine;

public class PurchaseLibMonoBehaviour : MonoBehaviour
{
	public virtual void Awake()
	{
	}
}
