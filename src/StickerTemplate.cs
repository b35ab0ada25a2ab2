/*
 * Sticker data asset; its price, halved, feeds a weapon's stickerPrice.
 */
using UnityEngine;

public class StickerTemplate : ScriptableObject {
	public int id;
	public string[] names;
	public string image;
	public int rarity;
	public double price;
	public int[] collections;
}
