using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Xml.Linq;

using PlatformerPrototype;

namespace TiledMax
{
    /// <summary>
    /// One layer of tile ids, indexed [x, y] in tiles; 0 is no tile.
    /// </summary>
    public class Layer
    {
        public int[,] Data;
    }

    /// <summary>
    /// A TMX tile map whose layers are stored base64 encoded and zlib compressed.
    /// </summary>
    public class Map
    {
        public int Width;
        public int Height;
        public List<Layer> Layers = new List<Layer>();

        public static Map Open(string path)
        {
            var root = XDocument.Load(path).Root;
            var map = new Map();
            map.Width = (int)root.Attribute("width");
            map.Height = (int)root.Attribute("height");
            foreach (var layer in root.Elements("layer"))
            {
                var data = layer.Element("data");
                if ((string)data.Attribute("encoding") != "base64" || (string)data.Attribute("compression") != "zlib")
                    throw new InvalidDataException(path + ": layer data must be base64 and zlib");
                var raw = new MemoryStream();
                using (var z = new ZLibStream(new MemoryStream(Convert.FromBase64String(data.Value.Trim())), CompressionMode.Decompress))
                    z.CopyTo(raw);
                var bytes = raw.ToArray();
                var l = new Layer { Data = new int[map.Width, map.Height] };
                // Ids are little-endian, row after row from the top left.
                for (int y = 0; y < map.Height; y++)
                    for (int x = 0; x < map.Width; x++)
                        l.Data[x, y] = BitConverter.ToInt32(bytes, (y * map.Width + x) * 4);
                map.Layers.Add(l);
            }
            return map;
        }

        /// <summary>
        /// 0 outside the map, so probes past an edge find nothing.
        /// </summary>
        public int getTileId(int x, int y, int layer)
        {
            if (x < 0 || y < 0 || x >= Width || y >= Height)
                return 0;
            return Layers[layer].Data[x, y];
        }

        /// <summary>
        /// Like getTileId, but outside the map counts as solid.
        /// </summary>
        public int getTileIdHardEdge(int x, int y, int layer)
        {
            if (x < 0 || y < 0 || x >= Width || y >= Height)
                return 1;
            return Layers[layer].Data[x, y];
        }

        /// <summary>
        /// Copies every layer of the slice into this map, its rows starting at row offset.
        /// </summary>
        public void burn(int offset, Map slice)
        {
            for (int i = 0; i < slice.Layers.Count; i++)
                for (int y = 0; y < slice.Height; y++)
                    for (int x = 0; x < slice.Width; x++)
                        Layers[i].Data[x, offset + y] = slice.Layers[i].Data[x, y];
        }

        /// <summary>
        /// Makes layer 3 solid where the background is, each of its cells 4 tiles square.
        /// </summary>
        public void burn(RandomBackground rb)
        {
            for (int y = 0; y < Height; y++)
                for (int x = 0; x < Width; x++)
                    if (rb.isSolid(x / 4, y / 4))
                        Layers[3].Data[x, y] = 1;
        }
    }
}
