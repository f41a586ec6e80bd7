/*
 * Serializable drop entry holding an item, its drop chance and an amount.
 */
using System;
using UnityEngine;

[System.Serializable]
public struct ItemDropSet
{
	public UnityEngine.Object item;

	public float dropChance;

	public int amount;
}
