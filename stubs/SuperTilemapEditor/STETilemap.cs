// Stand-in for CreativeSpore.SuperTilemapEditor.STETilemap (Super Tilemap Editor): holds its tile data per grid cell; no mesh is built.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CreativeSpore.SuperTilemapEditor
{
    [Flags]
    public enum eTileFlags : uint { None = 0, Updated = 1u << 28, Rot90 = 1u << 29, FlipV = 1u << 30, FlipH = 1u << 31 }

    public static class Tileset
    {
        public const int k_BrushId_Default = 0;
        public const uint k_TileDataMask_TileId = 0x0000FFFF;
        public const uint k_TileDataMask_BrushId = 0x0FFF0000;
        public const uint k_TileDataMask_Flags = 0xF0000000;
        public const uint k_TileData_Empty = 0xFFFFFFFF;
    }

    public class STETilemap : MonoBehaviour
    {
        readonly Dictionary<Vector2Int, uint> m_Tiles = new Dictionary<Vector2Int, uint>();

        public Color TintColor { get; set; } = Color.white;
        public int MinGridX { get; private set; }
        public int MinGridY { get; private set; }
        public int MaxGridX { get; private set; }
        public int MaxGridY { get; private set; }

        public void SetTile(int gridX, int gridY, int tileId, int brushId = Tileset.k_BrushId_Default, eTileFlags flags = eTileFlags.None)
        {
            uint data = ((uint)flags & Tileset.k_TileDataMask_Flags) | (((uint)brushId << 16) & Tileset.k_TileDataMask_BrushId) | ((uint)tileId & Tileset.k_TileDataMask_TileId);
            SetTileData(gridX, gridY, data);
        }

        public void SetTileData(int gridX, int gridY, uint tileData)
        {
            if (tileData == Tileset.k_TileData_Empty) { Erase(gridX, gridY); return; }
            if (m_Tiles.Count == 0) { MinGridX = MaxGridX = gridX; MinGridY = MaxGridY = gridY; }
            else
            {
                MinGridX = Math.Min(MinGridX, gridX); MaxGridX = Math.Max(MaxGridX, gridX);
                MinGridY = Math.Min(MinGridY, gridY); MaxGridY = Math.Max(MaxGridY, gridY);
            }
            m_Tiles[new Vector2Int(gridX, gridY)] = tileData;
        }

        public void Erase(int gridX, int gridY) { m_Tiles.Remove(new Vector2Int(gridX, gridY)); }

        /// <summary>
        /// clearChunks is ignored because this stub keeps no chunk objects. Here ClearMap only
        /// empties the tile data and zeroes the bounds, while Super Tilemap Editor can also destroy
        /// the chunk objects.
        /// </summary>
        public void ClearMap(bool clearChunks = true) { m_Tiles.Clear(); MinGridX = MinGridY = MaxGridX = MaxGridY = 0; }
        public void UpdateMesh() { }
    }
}
