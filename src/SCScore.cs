namespace Talrorel.Drawing.Scramble
{
using System;

/**
 * <summary> One entry of the high-score table. </summary>
 */
public class SCScore {
	public int id;
	public string name;
	public string picture;
	public int rows;
	public int cols;
	public int moves;
	public DateTime date;
} // SCScore
} // namespace Talrorel.Drawing.Scramble
