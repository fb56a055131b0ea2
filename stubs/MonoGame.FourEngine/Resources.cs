// Stands in for MonoGame.FourEngine, the engine library that no registry serves: the definitions
// of sprites and fonts, and the files of the game's Content folder beside the program.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MonoGame.FourEngine.Resources
{
  public class SpriteDefinition
  {
    public string FileName { get; set; }
    /// <summary>
    /// The size of one frame.
    /// </summary>
    public Point Size { get; set; }
  }

  /// <summary>
  /// A bitmap font: the image holds a cell of Size for each character of Alphabet, row by row;
  /// WidthMap gives the characters that advance by each width.
  /// </summary>
  public class FontDefinition : SpriteDefinition
  {
    public string Alphabet { get; set; }
    public Dictionary<int, string> WidthMap { get; set; }
  }

  internal static class Assets
  {
    private static readonly Dictionary<string, Texture2D> Textures = new Dictionary<string, Texture2D>();

    public static string PathOf(string fileName) => Path.Combine(AppContext.BaseDirectory, "Content", fileName);

    public static Texture2D Texture(GraphicsDevice device, string fileName)
    {
      if (!Textures.TryGetValue(fileName, out var texture))
        Textures[fileName] = texture = Texture2D.FromFile(device, PathOf(fileName));
      return texture;
    }

    /// <summary>
    /// Width and height as a PNG file's header gives them, so that no graphics device is needed.
    /// </summary>
    public static Point ImageSize(string fileName)
    {
      var header = new byte[24];
      using (var file = File.OpenRead(PathOf(fileName)))
        file.ReadExactly(header);
      return new Point(BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(16)),
        BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(20)));
    }
  }
}
