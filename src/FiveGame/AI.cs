namespace FiveGame{
/// <summary>
/// Computer player for the 19x19 board of FiveGameCtrl, read as board[row][col] with Const's cell
/// codes: EMPTY 0, PLAYER 1, COMPUTER -1. There is no search tree. Each empty point within two
/// cells of a stone is scored once for attack (a computer stone there) and once for defence (a
/// player stone there), using Const's shape ranks and score weights.
/// </summary>
public class AI {
	/// <summary>
	/// A board point. X is the row and Y the column of board, both 0..18; X = -1 means no move.
	/// </summary>
	public class Point {
		public int X, Y;
		public Point(int x, int y) {
			X = x;
			Y = y;
		}
	}

	/// <summary>
	/// Row and column steps of the four lines: horizontal, vertical, falling and rising diagonal.
	/// </summary>
	static readonly int[] DR = { 0, 1, 1, 1 };
	static readonly int[] DC = { 1, 0, 1, -1 };
	/// <summary>
	/// A line is the nine cells centred on the point being scored (index MID), coded relative to
	/// the side being scored: 0 empty, OWN, or OPP for an opponent stone or a cell off the board.
	/// </summary>
	const int OWN = 1, OPP = 2, SPAN = 9, MID = 4, NEAR = 2;
	/// <summary>
	/// Shape rank and weight of every line, keyed by its base-3 code (3^9 keys) and filled on
	/// first use. The tables depend only on the line, so they are shared by all calls.
	/// </summary>
	static readonly int[] rankCache = new int[19683];
	static readonly int[] weightCache = new int[19683];
	static readonly bool[] known = new bool[19683];

	/// <summary>
	/// Returns the computer's move: a five if one is available, else the point where the player
	/// would make five, else the point with the highest attack plus defence score. Ties go to the
	/// higher attack, then to the first point in row order, so the result is deterministic. An
	/// empty board gives the centre (9, 9) and a full board gives X = -1, read as a draw.
	/// </summary>
	public static Point getBestPos(int[][] board) {
		int n = Const.BOARD_WIDTH;
		bool anyStone = false, anyEmpty = false;
		for (int r = 0; r < n; r++) {
			for (int c = 0; c < n; c++) {
				if (board[r][c] == Const.EMPTY) anyEmpty = true;
				else anyStone = true;
			}
		}
		if (!anyEmpty) return new Point(-1, -1);
		if (!anyStone) return new Point(n / 2, n / 2);

		Point block = null, best = null;
		int bestTotal = -1, bestAttack = -1;
		for (int r = 0; r < n; r++) {
			for (int c = 0; c < n; c++) {
				if (board[r][c] != Const.EMPTY || !NearStone(board, r, c)) continue;
				int attackRank, defenceRank;
				int attack = Score(board, r, c, Const.COMPUTER, out attackRank);
				int defence = Score(board, r, c, Const.PLAYER, out defenceRank);
				if (attackRank == Const.FIVE) return new Point(r, c);
				if (defenceRank == Const.FIVE && block == null) block = new Point(r, c);
				// An alive four of our own can't be stopped, so it outranks any defence short of
				// the five blocked above.
				if (attackRank >= Const.ALIVE_FOUR) attack *= 2;
				int total = attack + defence;
				if (total > bestTotal || (total == bestTotal && attack > bestAttack)) {
					bestTotal = total;
					bestAttack = attack;
					best = new Point(r, c);
				}
			}
		}
		// With at least one stone and one empty cell, some empty cell lies next to a stone, so
		// best is never null here.
		return block ?? best;
	}

	/// <summary>
	/// True if a stone lies within NEAR cells of (r, c) in both row and column.
	/// </summary>
	static bool NearStone(int[][] board, int r, int c) {
		int n = Const.BOARD_WIDTH;
		for (int i = System.Math.Max(0, r - NEAR); i <= System.Math.Min(n - 1, r + NEAR); i++) {
			for (int j = System.Math.Max(0, c - NEAR); j <= System.Math.Min(n - 1, c + NEAR); j++) {
				if (board[i][j] != Const.EMPTY) return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Score of a side's stone at (r, c): the sum of the four line weights. rank is the combined
	/// Const rank of the four lines. A forced win (DEAD_FOUR_AND_ALIVE_THREE or better) scores at
	/// least ALIVE_FOUR_ALL, since it wins like an alive four.
	/// </summary>
	static int Score(int[][] board, int r, int c, int side, out int rank) {
		int n = Const.BOARD_WIDTH, sum = 0;
		int[] ranks = new int[4];
		int[] line = new int[SPAN];
		for (int k = 0; k < 4; k++) {
			for (int i = 0; i < SPAN; i++) {
				int rr = r + DR[k] * (i - MID), cc = c + DC[k] * (i - MID);
				if (i == MID) line[i] = OWN;
				else if (rr < 0 || rr >= n || cc < 0 || cc >= n) line[i] = OPP;
				else line[i] = board[rr][cc] == Const.EMPTY ? 0 : board[rr][cc] == side ? OWN : OPP;
			}
			int key = Lookup(line);
			ranks[k] = rankCache[key];
			sum += weightCache[key];
		}
		rank = Combine(ranks);
		if (rank >= Const.DEAD_FOUR_AND_ALIVE_THREE && sum < Const.ALIVE_FOUR_ALL) sum = Const.ALIVE_FOUR_ALL;
		return sum;
	}

	/// <summary>
	/// Returns the line's key, classifying and weighting the line first if it is new.
	/// </summary>
	static int Lookup(int[] line) {
		int key = 0;
		for (int i = 0; i < SPAN; i++) key = key * 3 + line[i];
		if (!known[key]) {
			int rank = Classify(line);
			rankCache[key] = rank;
			weightCache[key] = WeightOf(line, rank);
			known[key] = true;
		}
		return key;
	}

	/// <summary>
	/// Shape through the middle stone, judged only on the five-cell windows that contain it. A
	/// four has a point that makes five: ALIVE_FOUR with two such points, DEAD_FOUR with one. A
	/// three is one stone from a four (alive or dead as that four), and a two is one stone from a
	/// three. Anything weaker is SINGLE.
	/// </summary>
	static int Classify(int[] line) {
		int fivePoints = 0;
		for (int s = 0; s <= MID; s++) {
			int own = 0, empty = -1;
			for (int i = s; i < s + 5; i++) {
				if (line[i] == OWN) own++;
				else if (line[i] == 0) empty = i;
			}
			if (own == 5) return Const.FIVE;
			if (own == 4 && empty >= 0) fivePoints |= 1 << empty;
		}
		if (fivePoints != 0) return (fivePoints & (fivePoints - 1)) != 0 ? Const.ALIVE_FOUR : Const.DEAD_FOUR;

		int best = Const.SINGLE;
		for (int e = 0; e < SPAN; e++) {
			if (line[e] != 0) continue;
			line[e] = OWN;
			int next = rankCache[Lookup(line)];
			line[e] = 0;
			int shape = next == Const.ALIVE_FOUR ? Const.ALIVE_THREE
				: next == Const.DEAD_FOUR ? Const.DEAD_THREE
				: next == Const.ALIVE_THREE ? Const.ALIVE_TWO
				: next == Const.DEAD_THREE ? Const.DEAD_TWO : Const.SINGLE;
			if (shape > best) best = shape;
		}
		return best;
	}

	/// <summary>
	/// Weight of one line's shape. Alive shapes take the *_ALL weights. Dead shapes take the best
	/// variant over their open five-cell windows: fours A solid (XXXX), B split 3+1 (XXX_X), C
	/// split 2+2 (XX_XX); threes A solid, B one gap (XX_X), C two single gaps (X_X_X), D one
	/// double gap (XX__X); twos A solid, B one gap, C wider.
	/// </summary>
	static int WeightOf(int[] line, int rank) {
		switch (rank) {
			case Const.FIVE: return Const.FIVE_ALL;
			case Const.ALIVE_FOUR: return Const.ALIVE_FOUR_ALL;
			case Const.ALIVE_THREE: return Const.ALIVE_THREE_ALL;
			case Const.ALIVE_TWO: return Const.ALIVE_TWO_ALL;
			case Const.DEAD_FOUR: return DeadWeight(line, 4);
			case Const.DEAD_THREE: return DeadWeight(line, 3);
			case Const.DEAD_TWO: return DeadWeight(line, 2);
			default: return 0;
		}
	}

	static int DeadWeight(int[] line, int stones) {
		int best = 0;
		for (int s = 0; s <= MID; s++) {
			int own = 0, first = -1, last = -1;
			bool blocked = false;
			for (int i = s; i < s + 5; i++) {
				if (line[i] == OPP) blocked = true;
				else if (line[i] == OWN) {
					own++;
					if (first < 0) first = i;
					last = i;
				}
			}
			if (blocked || own != stones) continue;
			int span = last - first + 1, w;
			if (stones == 4) w = span == 4 ? Const.DEAD_FOUR_A : line[s + 2] == 0 ? Const.DEAD_FOUR_C : Const.DEAD_FOUR_B;
			else if (stones == 3) w = span == 3 ? Const.DEAD_THREE_A : span == 4 ? Const.DEAD_THREE_B
				: line[first + 1] == line[last - 1] ? Const.DEAD_THREE_C : Const.DEAD_THREE_D;
			else w = span == 2 ? Const.DEAD_TWO_A : span == 3 ? Const.DEAD_TWO_B : Const.DEAD_TWO_C;
			if (w > best) best = w;
		}
		return best;
	}

	/// <summary>
	/// Combines the four line shapes of one point into Const's combined ranks, FIVE down to
	/// SINGLE.
	/// </summary>
	static int Combine(int[] ranks) {
		int af = 0, df = 0, a3 = 0, d3 = 0, a2 = 0, d2 = 0;
		foreach (int r in ranks) {
			switch (r) {
				case Const.FIVE: return Const.FIVE;
				case Const.ALIVE_FOUR: af++; break;
				case Const.DEAD_FOUR: df++; break;
				case Const.ALIVE_THREE: a3++; break;
				case Const.DEAD_THREE: d3++; break;
				case Const.ALIVE_TWO: a2++; break;
				case Const.DEAD_TWO: d2++; break;
			}
		}
		if (af > 1) return Const.DOUBLE_ALIVE_FOUR;
		if (af > 0) return df > 0 ? Const.ALIVE_FOUR_AND_DEAD_FOUR : a3 > 0 ? Const.ALIVE_FOUR_AND_ALIVE_THREE
			: d3 > 0 ? Const.ALIVE_FOUR_AND_DEAD_THREE : a2 > 0 ? Const.ALIVE_FOUR_AND_ALIVE_TWO : Const.ALIVE_FOUR;
		if (df > 1) return Const.DOUBLE_DEAD_FOUR;
		if (df > 0 && a3 > 0) return Const.DEAD_FOUR_AND_ALIVE_THREE;
		if (df > 0 && a2 > 0) return Const.DEAD_FOUR_AND_ALIVE_TWO;
		if (a3 > 1) return Const.DOUBLE_ALIVE_THREE;
		if (a3 > 0) return d3 > 0 ? Const.ALIVE_THREE_AND_DEAD_THREE : Const.ALIVE_THREE;
		if (df > 0) return Const.DEAD_FOUR;
		if (a2 > 1) return Const.DOUBLE_ALIVE_TWO;
		if (d3 > 0) return Const.DEAD_THREE;
		if (a2 > 0) return Const.ALIVE_TWO;
		return d2 > 0 ? Const.DEAD_TWO : Const.SINGLE;
	}
}
}
