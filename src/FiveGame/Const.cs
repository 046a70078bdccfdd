/*
 * Holds shared constants for a board game: board and cell sizes, cell owner values, pattern codes
 * and score weights.
 */
using UnityEngine;

namespace FiveGame{
internal class Const {
	/// <summary>
	/// The board is 19 cells wide; WIDTH is 50.
	/// </summary>
	public const int BOARD_WIDTH = 19;
	public const int WIDTH = 50;
	public const int EMPTY = 0;
	/// <summary>
	/// Computer and player stones use opposite signs, with 0 for an empty cell.
	/// </summary>
	public const int COMPUTER = -1;
	public const int PLAYER = 1;
	/// <summary>
	/// Fits in an int, whose maximum is about 2.1 billion.
	/// </summary>
	public const int INFINITY = 999999999;
	public const int IMAGE_RED = 1;
	public const int IMAGE_GREEN = 2;
	public const int IMAGE_RED2 = 3;
	public const int IMAGE_GREEN2 = 4;
	public const int IMAGE_BORDER = 9;
	/// <summary>
	/// Pattern codes run downward from FIVE at 100 to SINGLE at 0; no two codes share a value.
	/// </summary>
	public const int FIVE = 100;
	
	public const int DOUBLE_ALIVE_FOUR = 99;
	public const int ALIVE_FOUR_AND_DEAD_FOUR = 98;
	
	public const int ALIVE_FOUR_AND_ALIVE_THREE = 96;
	public const int ALIVE_FOUR_AND_DEAD_THREE = 95;
	public const int ALIVE_FOUR_AND_ALIVE_TWO = 94;
	
	public const int ALIVE_FOUR = 93;
	public const int DOUBLE_DEAD_FOUR = 92;
	public const int DEAD_FOUR_AND_ALIVE_THREE = 91;
	public const int DEAD_FOUR_AND_ALIVE_TWO = 90;
	
	public const int DOUBLE_ALIVE_THREE = 80;
	public const int ALIVE_THREE_AND_DEAD_THREE = 70;
	public const int HALF_ALIVE_FOUR = 65;
	
	public const int ALIVE_THREE = 60;
	public const int DEAD_FOUR = 50;
	public const int DOUBLE_ALIVE_TWO = 40;
	public const int DEAD_THREE = 30;
	
	public const int ALIVE_TWO = 20;
	public const int DEAD_TWO = 10;
	public const int SINGLE = 0;
	
	
	/// <summary>
	/// These three values, 17 to 19, do not clash with any pattern code above.
	/// </summary>
	public const int DEAD = 17;
	public const int ALIVE = 18;
	public const int HALFALIVE = 19;
	
	/// <summary>
	/// Score weights: FIVE_ALL is ten times ALIVE_FOUR_ALL, and each of the DEAD_FOUR values is
	/// above ALIVE_THREE_ALL.
	/// </summary>
	public const int FIVE_ALL = 300000;
	public const int ALIVE_FOUR_ALL = 30000;
	public const int DEAD_FOUR_A = 3000;
	public const int DEAD_FOUR_B = 4000;
	public const int DEAD_FOUR_C = 3500;
	public const int ALIVE_THREE_ALL = 2500;
	public const int DEAD_THREE_A = 500;
	public const int DEAD_THREE_B = 800;
	public const int DEAD_THREE_C = 600;
	public const int DEAD_THREE_D = 550;
	public const int ALIVE_TWO_ALL = 650;
	public const int DEAD_TWO_A = 150;
	public const int DEAD_TWO_B = 250;
	public const int DEAD_TWO_C = 200;
}
}
