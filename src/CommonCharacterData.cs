/*
 * Plain settable record for one character's stats, price, effect offsets and texts; it holds no
 * logic and checks no value, so anything can be stored.
 */
using UnityEngine;

public class CommonCharacterData
{
		public int heroId { get; set; }
		public string heroName { get; set; }
		public float fuelMax {get;set;}
		public float gravity {get;set;}
		public float linear {get;set;}
		public int rSpeed {get;set;}
		public float rocketSpeed {get;set;}
		public int passive {get;set;}
		public uint price {get;set;}
		public float effectPosX {get;set;}
		public float effectPosY {get;set;}
		public string explanation {get;set;}
		public string shopText {get;set;}

}
