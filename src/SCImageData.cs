namespace Talrorel.Drawing.Scramble
{
using System;

/**
 * <summary> A picture that the puzzle service offers, cut into rows x cols pieces. </summary>
 */
public class SCImageData {
	public int id;
	public string name;
	public int rows;
	public int cols;

/**
 * <summary> The text shown under the picture's thumbnail: its name and grid. </summary>
 */
public override string ToString()
{
	return String.Format("{0} ({1}x{2})", name, rows, cols);
}

} // SCImageData
} // namespace Talrorel.Drawing.Scramble
