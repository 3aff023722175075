namespace Talrorel.Drawing.Scramble
{
using System;
using System.Collections;

using Talrorel.Data.ConnectionUtil;

/**
 * <summary> The high-score table of one grid, kept wherever its delegates keep it. </summary>
 */
public class SCHighScores {
	public delegate int AddScoreDelegate(ref SCScore sc, Connection conn);
	public delegate void DeleteScoreDelegate(SCScore sc, Connection conn);
	public delegate SCScore[] ListAllScoresDelegate(Connection conn);

	protected AddScoreDelegate adddlg;
	protected DeleteScoreDelegate deletedlg;
	protected ListAllScoresDelegate listdlg;
	protected int rows, cols, scorenum;

/**
 * <summary> All the scores of a grid, fewest moves first, the earlier date first on a tie.
 * </summary>
 */
protected SCScore[] SelectGrid(int r, int c)
{
	ArrayList list = new ArrayList();
	foreach(SCScore sc in listdlg(null))
		if(sc.rows == r && sc.cols == c)
			list.Add(sc);
	list.Sort(new ScoreOrder());
	return (SCScore[])list.ToArray(typeof(SCScore));
}

private class ScoreOrder : IComparer {
	public int Compare(object a, object b)
	{
		SCScore x = (SCScore)a, y = (SCScore)b;
		return x.moves != y.moves? x.moves.CompareTo(y.moves): x.date.CompareTo(y.date);
	}
}

/**
 * <summary> The best ScoreNum scores of the Rows x Columns grid, best first. </summary>
 */
public SCScore[] SelectTop()
{
	SCScore[] grid = SelectGrid(rows, cols);
	SCScore[] top = new SCScore[Math.Min(grid.Length, scorenum)];
	Array.Copy(grid, top, top.Length);
	return top;
}

/**
 * <summary> Does a game of this many moves enter the table? </summary>
 */
public bool IsHighScore(int moves)
{
	SCScore[] top = SelectTop();
	return top.Length < scorenum || moves < top[top.Length - 1].moves;
}

/**
 * <summary> Add a score, then delete the entries of its grid beyond the ScoreNum best. </summary>
 */
public void UpdateScore(SCScore sc)
{
	adddlg(ref sc, null);
	SCScore[] grid = SelectGrid(sc.rows, sc.cols);
	for(int i = scorenum; i < grid.Length; i++)
		deletedlg(grid[i], null);
}

public AddScoreDelegate AddScoreDlg { set {
	adddlg = value;
} }

public DeleteScoreDelegate DeleteScoreDlg { set {
	deletedlg = value;
} }

public ListAllScoresDelegate ListAllScoresDlg { set {
	listdlg = value;
} }

public int Rows { set {
	rows = value;
} }

public int Columns { set {
	cols = value;
} }

public int ScoreNum { set {
	scorenum = value;
} }

} // SCHighScores
} // namespace Talrorel.Drawing.Scramble
