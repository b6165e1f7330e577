/*
 * Holds a hex shape as a point array and turns it by replacing points with freshly built rotated
 * copies; RandomRotation applies 0 to 5 turns, so a new block starts in one of six orientations.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockInfo{ 
	public int N;
	public Hex[] points;
	public int shapeIndex;
	public void RandomRotation(){
		int rotatePosition =  Random.Range (0, 6);

		for (int i = 1; i <= rotatePosition; i++) {
			Rotate60 ();
		}
	}

	public void Rotate60(){
		points = GetRotate60Points (points);
	}

	public static Hex[] GetRotate60Points(Hex[] listPoints){
		List<Hex> newList = new List<Hex> ();
		for (int i = 0; i < listPoints.Length; i++) {
			Hex point = listPoints [i];
			newList.Add (new Hex (-point.s, -point.q, -point.r));
		}
		return newList.ToArray();
	}
}
