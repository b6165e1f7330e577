/*
 * Picks one of six hex block shapes at random, or BlockOne when isSmall is true. shapeIndex wraps
 * the shape number over ThemeModeController.tileColors, so with four colors index 5 gives 1.
 */
using UnityEngine;

public class HexBlockRandomData {
	public static BlockInfo GetRandomBlockInfo(bool isSmall) {
		int myIndex = Random.Range(0,6);
		if(isSmall) {
			myIndex = 0;
		}
		BlockInfo blockInfo = null;
		switch(myIndex) {
			
			case 1:
				blockInfo = new BlockC();
				break;
			case 2:
				blockInfo = new BlockI();
				break;
			case 3:
				blockInfo = new BlockL();
				break;
			case 4:
				blockInfo = new BlockLF();
				break;
			case 5:
				blockInfo = new BlockT();
				break;
			default:
				blockInfo = new BlockOne();
				break;
		}
		blockInfo.shapeIndex = myIndex % ThemeModeController.tileColors.Length;
		return blockInfo;
	}
}
