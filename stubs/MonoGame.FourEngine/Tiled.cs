// Stands in for MonoGame.FourEngine, the engine library that no registry serves: maps made with
// the Tiled editor, read from their .tmx files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using MonoGame.FourEngine.Components;
using MonoGame.FourEngine.Entities;
using MonoGame.FourEngine.Resources;

namespace MonoGame.FourEngine.Tiled
{
  /// <summary>
  /// An orthogonal map: tile layers in CSV over one embedded tileset, and object layers.
  /// </summary>
  public class Map
  {
    public Map(string fileName)
    {
      var map = XDocument.Load(Assets.PathOf(fileName)).Root;
      var tileset = map.Element("tileset");
      FirstGid = (int) tileset.Attribute("firstgid");
      Columns = (int) tileset.Attribute("columns");
      Tileset = new SpriteDefinition
      {
        FileName = (string) tileset.Element("image").Attribute("source"),
        Size = new Point((int) tileset.Attribute("tilewidth"), (int) tileset.Attribute("tileheight"))
      };
      TileLayers = map.Elements("layer")
        .Select(x => ((int) x.Attribute("width"), x.Element("data").Value.Split(',').Select(int.Parse).ToArray()))
        .ToList();
      Objects = map.Elements("objectgroup").Elements("object").ToList();
    }

    internal SpriteDefinition Tileset { get; }
    internal int FirstGid { get; }
    internal int Columns { get; }
    internal List<(int Width, int[] Tiles)> TileLayers { get; }
    internal List<XElement> Objects { get; }
  }

  /// <summary>
  /// One tile of a tile layer.
  /// </summary>
  public class TiledEntity : ComponentWrapper<SpriteComponent>
  {
    public TiledEntity(SpriteComponent component) : base(component)
    {
    }

    public int Width => Component.Size.X;
    public int Height => Component.Size.Y;
  }

  public static class SceneExtensions
  {
    /// <summary>
    /// Adds a TiledEntity, drawn on the given layer, for each tile of the map, and for each object
    /// an entity of the class in the scene's assembly that its type names: its Position, Width and
    /// Height are set from the object, then its custom properties by name.
    /// </summary>
    public static IEnumerable<Entity> AddMap(this Scene scene, Map map, int layer)
    {
      var entities = new List<Entity>();
      foreach (var (width, tiles) in map.TileLayers)
      {
        for (var i = 0; i < tiles.Length; i++)
        {
          if (tiles[i] == 0)
            continue;
          var tile = tiles[i] - map.FirstGid;
          entities.Add(new TiledEntity(new SpriteComponent(map.Tileset)
          {
            Frame = new Point(tile % map.Columns, tile / map.Columns),
            Position = new Point(i % width, i / width) * map.Tileset.Size,
            Layer = layer
          }));
        }
      }

      var types = scene.GetType().Assembly.GetTypes();
      foreach (var element in map.Objects)
      {
        var entity = (Entity) Activator.CreateInstance(types.First(x => x.Name == (string) element.Attribute("type")));
        Set(entity, "Position", new Point((int) (float) element.Attribute("x"), (int) (float) element.Attribute("y")));
        Set(entity, "Width", (int) ((float?) element.Attribute("width") ?? 0));
        Set(entity, "Height", (int) ((float?) element.Attribute("height") ?? 0));
        foreach (var property in element.Elements("properties").Elements("property"))
          Set(entity, (string) property.Attribute("name"), (string) property.Attribute("value"));
        entities.Add(entity);
      }

      foreach (var entity in entities)
        scene.AddEntity(entity);
      return entities;
    }

    private static void Set(Entity entity, string name, object value)
    {
      var property = entity.GetType().GetProperty(name);
      if (property?.CanWrite != true)
        return;
      property.SetValue(entity, value is string text
        ? Convert.ChangeType(text, property.PropertyType, CultureInfo.InvariantCulture)
        : value);
    }
  }
}
