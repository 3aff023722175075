namespace Talrorel.Drawing.Scramble
{
using System;
using System.Drawing;

/**
 * <summary> The side of the hole that the moving piece is on. </summary>
 */
public enum SCDir {
	DIR_UP, DIR_DOWN, DIR_LEFT, DIR_RIGHT
}

/**
 * <summary> The fragment (column imx, row imy) that stands in a cell of the board. </summary>
 */
public struct SCPiece {
	public int imx, imy;
}

/**
 * <summary> A picture cut into its fragments, indexed [row, column]. </summary>
 */
public class SCImage {
	protected string name;
	protected Image[,] pieces;

public SCImage(string name, Image[,] pieces)
{
	this.name = name;
	this.pieces = pieces;
}

public string Name { get {
	return name;
} }

public int Rows { get {
	return pieces.GetLength(0);
} }

public int Columns { get {
	return pieces.GetLength(1);
} }

public Image[,] Pieces { get {
	return pieces;
} }

} // SCImage

/**
 * <summary> The picture that a puzzle is played with. </summary>
 */
public class SCPuzzleImage {
	protected SCImage image;

public SCPuzzleImage(SCImage image)
{
	this.image = image;
}

public SCImage Image { get {
	return image;
} }

} // SCPuzzleImage

/**
 * <summary> A sliding-picture puzzle: a board of fragments with one hole. </summary>
 */
public class SCPuzzle {
	protected static Random random = new Random();

	protected SCPuzzleImage image;
	protected SCPiece[,] pieces;
	protected int x, y, moves;
	protected bool disabledb;

/**
 * <summary> Make an ordered board of the fragments, indexed [row, column], whose hole is the
 * bottom-right cell. </summary>
 */
public void BuildPuzzle(SCImageData data, Image[,] fragments)
{
	image = new SCPuzzleImage(new SCImage(data.name, fragments));
	pieces = new SCPiece[data.rows, data.cols];
	for(int j = 0; j < data.rows; j++)
		for(int i = 0; i < data.cols; i++) {
			pieces[j, i].imx = i;
			pieces[j, i].imy = j;
		}
	x = data.cols - 1;
	y = data.rows - 1;
	moves = 0;
}

/**
 * <summary> The cell beside the hole on the given side; false when it is off the board. </summary>
 */
protected bool Neighbour(SCDir dir, out int nx, out int ny)
{
	nx = x + (dir == SCDir.DIR_LEFT? -1: dir == SCDir.DIR_RIGHT? 1: 0);
	ny = y + (dir == SCDir.DIR_UP? -1: dir == SCDir.DIR_DOWN? 1: 0);
	return nx >= 0 && ny >= 0 && ny < pieces.GetLength(0) && nx < pieces.GetLength(1);
}

/**
 * <summary> Swap the hole with its neighbour on the given side. </summary>
 */
public void Move(SCDir dir)
{
	int nx, ny;

	if(!Neighbour(dir, out nx, out ny))
		throw new InvalidOperationException("Cannot move " + dir + " off the board!");
	SCPiece p = pieces[ny, nx];
	pieces[ny, nx] = pieces[y, x];
	pieces[y, x] = p;
	x = nx;
	y = ny;
}

/**
 * <summary> Make n random legal moves of the hole, so the board stays solvable. </summary>
 */
public void Scramble(int n)
{
	int nx, ny;

	while(n > 0) {
		SCDir dir = (SCDir)random.Next(4);
		if(Neighbour(dir, out nx, out ny)) {
			Move(dir);
			n--;
		}
	}
}

/**
 * <summary> Is every fragment home? </summary>
 */
public bool IsOrdered()
{
	for(int j = 0; j < pieces.GetLength(0); j++)
		for(int i = 0; i < pieces.GetLength(1); i++)
			if(pieces[j, i].imx != i || pieces[j, i].imy != j)
				return false;
	return true;
}

public SCPuzzleImage Image { get {
	return image;
} }

/**
 * <summary> The fragment that stands in each cell, indexed [row, column]. </summary>
 */
public SCPiece[,] Pieces { get {
	return pieces;
} }

/**
 * <summary> The column of the hole. </summary>
 */
public int X { get {
	return x;
} }

/**
 * <summary> The row of the hole. </summary>
 */
public int Y { get {
	return y;
} }

public int Moves { get {
	return moves;
} set {
	moves = value;
} }

/**
 * <summary> Keep the puzzle out of the database; nothing in this program keeps one. </summary>
 */
public bool DisableDB { set {
	disabledb = value;
} }

} // SCPuzzle
} // namespace Talrorel.Drawing.Scramble
