namespace Talrorel.Misc.Scramble.Unscramble
{
using System;
using System.Web.Services;
using System.Web.Services.Protocols;

using Talrorel.Drawing.Scramble;

/**
 * <summary> The client of the remote puzzle web service (document/literal SOAP). </summary>
 */
[WebServiceBinding(Name = "PuzzleDataSoap", Namespace = PuzzleData.NS)]
public class PuzzleData : SoapHttpClientProtocol {
	public const string NS = "http://tempuri.org/";

public PuzzleData(string url)
{
	this.Url = url;
}

[SoapDocumentMethod(NS + "ListImages", RequestNamespace = NS, ResponseNamespace = NS)]
public SCImageData[] ListImages()
{
	return (SCImageData[])this.Invoke("ListImages", new object[0])[0];
}

[SoapDocumentMethod(NS + "GetImageThumbnail", RequestNamespace = NS, ResponseNamespace = NS)]
public byte[] GetImageThumbnail(int id)
{
	return (byte[])this.Invoke("GetImageThumbnail", new object[] { id })[0];
}

/**
 * <summary> The image bytes of the fragment at column x, row y. </summary>
 */
[SoapDocumentMethod(NS + "GetImageFragment", RequestNamespace = NS, ResponseNamespace = NS)]
public byte[] GetImageFragment(int id, int x, int y)
{
	return (byte[])this.Invoke("GetImageFragment", new object[] { id, x, y })[0];
}

/**
 * <summary> Store a score; returns its new id. </summary>
 */
[SoapDocumentMethod(NS + "AddScore", RequestNamespace = NS, ResponseNamespace = NS)]
public int AddScore(SCScore sc)
{
	return (int)this.Invoke("AddScore", new object[] { sc })[0];
}

[SoapDocumentMethod(NS + "DeleteScore", RequestNamespace = NS, ResponseNamespace = NS)]
public void DeleteScore(SCScore sc)
{
	this.Invoke("DeleteScore", new object[] { sc });
}

[SoapDocumentMethod(NS + "ListAllScores", RequestNamespace = NS, ResponseNamespace = NS)]
public SCScore[] ListAllScores()
{
	return (SCScore[])this.Invoke("ListAllScores", new object[0])[0];
}

} // PuzzleData
} // namespace Talrorel.Misc.Scramble.Unscramble
