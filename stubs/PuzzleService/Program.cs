// A stand-in for the game's server: the puzzle web service that Unscramble plays against. It
// serves the pictures of a folder (stubs/PuzzleService/images, or the one named on its command
// line), their thumbnails and fragments, and keeps the high-score table in memory while it runs.
using System.ServiceModel;
using System.Text.RegularExpressions;
using SkiaSharp;
using SoapCore;
using Talrorel.Drawing.Scramble;

var service = new PuzzleService(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "images"));
var builder = WebApplication.CreateBuilder();
builder.Services.AddSoapCore();
builder.Services.AddSingleton(service);
var app = builder.Build();
((IApplicationBuilder)app).UseSoapEndpoint<PuzzleService>("/PuzzleData.asmx", new SoapEncoderOptions(), SoapSerializer.XmlSerializer);
app.Run("http://localhost:8080");

[ServiceContract(Namespace = "http://tempuri.org/")]
public class PuzzleService
{
    readonly List<(SCImageData Data, string Path)> images = new();
    readonly List<SCScore> scores = new();
    int nextScoreId = 1;

    // Every image of the folder; its grid comes from its name, e.g. harbour.3x4.png is 3 rows by 4 columns.
    public PuzzleService(string folder)
    {
        foreach (var path in Directory.GetFiles(folder).OrderBy(p => p, StringComparer.Ordinal))
        {
            var m = Regex.Match(Path.GetFileName(path), @"^(.+)\.(\d+)x(\d+)\.\w+$");
            if (m.Success)
                images.Add((new SCImageData { id = images.Count, name = m.Groups[1].Value, rows = int.Parse(m.Groups[2].Value), cols = int.Parse(m.Groups[3].Value) }, path));
        }
    }

    [OperationContract]
    public SCImageData[] ListImages() => images.Select(i => i.Data).ToArray();

    [OperationContract]
    public byte[] GetImageThumbnail(int id)
    {
        using var bitmap = SKBitmap.Decode(images[id].Path);
        float scale = 64f / Math.Max(bitmap.Width, bitmap.Height);
        using var thumbnail = bitmap.Resize(new SKImageInfo((int)(bitmap.Width * scale), (int)(bitmap.Height * scale)), SKFilterQuality.Medium);
        return Encode(thumbnail);
    }

    // The fragment at column x, row y.
    [OperationContract]
    public byte[] GetImageFragment(int id, int x, int y)
    {
        var data = images[id].Data;
        using var bitmap = SKBitmap.Decode(images[id].Path);
        int w = bitmap.Width / data.cols, h = bitmap.Height / data.rows;
        using var fragment = new SKBitmap(w, h);
        if (!bitmap.ExtractSubset(fragment, SKRectI.Create(x * w, y * h, w, h)))
            throw new ArgumentException($"No fragment at column {x}, row {y}");
        return Encode(fragment);
    }

    static byte[] Encode(SKBitmap bitmap)
    {
        using var image = SKImage.FromBitmap(bitmap);
        return image.Encode(SKEncodedImageFormat.Png, 100).ToArray();
    }

    [OperationContract]
    public int AddScore(SCScore sc)
    {
        lock (scores)
        {
            sc.id = nextScoreId++;
            scores.Add(sc);
            return sc.id;
        }
    }

    [OperationContract]
    public void DeleteScore(SCScore sc)
    {
        lock (scores)
            scores.RemoveAll(s => s.id == sc.id);
    }

    [OperationContract]
    public SCScore[] ListAllScores()
    {
        lock (scores)
            return scores.ToArray();
    }
}
