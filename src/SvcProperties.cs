namespace Talrorel.Misc.Scramble.Unscramble
{
using System;

/**
 * <summary> The properties of the connection to the puzzle web service. </summary>
 */
public class SvcProperties {
	protected string url;
	protected PuzzleData svc;

public SvcProperties()
{
	url = "http://localhost:8080/PuzzleData.asmx";
	svc = null;
}

/**
 * <summary> The URL of the web service. </summary>
 */
public string Url { get {
	return url;
} set {
	url = value;
} }

/**
 * <summary> Create the web service interface object for these properties. </summary>
 */
public void Create()
{
	svc = new PuzzleData(url);
}

/**
 * <summary> The web service interface object made by Create(). </summary>
 */
public PuzzleData PuzzleData { get {
	return svc;
} }

} // SvcProperties
} // namespace Talrorel.Misc.Scramble.Unscramble
