/*
 * Builds TileDelayFunc delegates that give each grid tile (x, y) a delay, for patterns such as
 * ordered sweeps, fills, distance waves from a world point, a cross and a lookup table. Builders
 * return closures over the anchor. AddDelay and AddRandomDelay wrap one function in another, and
 * Plus and Lookup return -1 for tiles they leave out.
 */
using System;
using UnityEngine;

namespace WorldGrids
{
    public static class TileDelayFuncFactory
    {
        /// <summary>
        /// Returns the opposite direction; NONE and any other value give NONE.
        /// </summary>
        public static DelayDir DelayDirFlip(DelayDir dir)
        {
            switch (dir)
            {
                case DelayDir.UP:
                    return DelayDir.DOWN;
                case DelayDir.DOWN:
                    return DelayDir.UP;
                case DelayDir.LEFT:
                    return DelayDir.RIGHT;
                case DelayDir.RIGHT:
                    return DelayDir.LEFT;
                default:
                    return DelayDir.NONE;
            }
        }

        public static TileDelayFunc AddDelay(TileDelayFunc input, float delay)
        {
            if (input != null)
            {
                return (x, y) => input(x, y) + delay;
            }
            // A null input becomes the same constant delay for every tile.
            return (x, y) => delay;
        }

        public static TileDelayFunc AddRandomDelay(TileDelayFunc input, float min, float max)
        {
            if (input != null)
            {
                return (x, y) =>
                {
                    // A new value is drawn on every call, so one tile can get a different delay
                    // each time; UnityEngine is named because System also has a Random.
                    var r = UnityEngine.Random.Range(min, max);
                    return input(x, y) + r;
                };
            }
            return (x, y) => UnityEngine.Random.Range(min, max);
        }
        
        /// <summary>
        /// Iterate over tiles in 'outer' direction first and then 'inner' direction
        /// </summary>
        /// <param name="outer">Direction to iterate first</param>
        /// <param name="inner">Direction to iterate after completing outer loop</param>
        public static TileDelayFunc Iterate(WorldGridAnchor anchor, float delay, DelayDir outer = DelayDir.UP, DelayDir inner = DelayDir.RIGHT)
        {
            OffsetDel delOuter, delInner;
            int w = anchor.Width - 1;
            int h = anchor.Height - 1;
            // Opposite directions share one axis, so the inner offset is dropped and every tile in
            // one outer step gets the same index.
            if (outer == DelayDirFlip(inner))
            {
                inner = DelayDir.NONE;
            }

            switch (outer)
            {
                case DelayDir.RIGHT:
                    delOuter = (x, y) => x * anchor.Height;
                    break;
                case DelayDir.LEFT:
                    delOuter = (x, y) => (w - x) * anchor.Height;
                    break;
                case DelayDir.UP:
                    delOuter = (x, y) => y * anchor.Width;
                    break;
                case DelayDir.DOWN:
                    delOuter = (x, y) => (h - y) * anchor.Width;
                    break;
                default:
                    delOuter = (x, y) => 0;
                    break;
            }
            switch (inner)
            {
                case DelayDir.RIGHT:
                    delInner = (x, y) => x;
                    break;
                case DelayDir.LEFT:
                    delInner = (x, y) => w - x;
                    break;
                case DelayDir.UP:
                    delInner = (x, y) => y;
                    break;
                case DelayDir.DOWN:
                    delInner = (x, y) => h - y;
                    break;
                default:
                    delInner = (x, y) => 0;
                    break;
            }

            return (x, y) =>
            {
                // Outer is the slow index, with the other dimension as its stride, and inner is
                // the fast one: on a 4 by 3 anchor, UP then RIGHT gives tile (2,1) index 1 × 4 + 2
                // = 6, so 6 × delay.
                int index = delOuter(x, y) + delInner(x, y);
                return index * delay;
            };
        }

        /// <summary>
        /// Maps a raw index along one axis to the index Fill uses, counted from either edge.
        /// </summary>
        private delegate int FillIndexDelegate(int index);

        private delegate int OffsetDel(int x, int y);

        public static TileDelayFunc Fill(WorldGridAnchor anchor, float delay, float x_speed = 0, float y_speed = 1)
        {
            FillIndexDelegate delX, delY;
            int w = anchor.Width - 1;
            int h = anchor.Height - 1;
            // A zero speed becomes that axis's grid size, so the whole axis adds less than one
            // step.
            if (x_speed == 0) x_speed = anchor.Width;
            if (y_speed == 0) y_speed = anchor.Height;

            if (x_speed >= 0)
            {
                delX = (x) => x;
            }
            else
            {
                // A negative speed counts from the far edge and keeps only its magnitude.
                delX = (x) => w - x;
                x_speed = -x_speed;
            }

            if (y_speed >= 0)
            {
                delY = (y) => y;
            }
            else
            {
                delY = (y) => h - y;
                y_speed = -y_speed;
            }
            

            return (x_actual, y_actual) =>
            {
                int x = delX(x_actual);
                int y = delY(y_actual);

                // The speeds are floats, so this division is not truncated: on a 4 by 3 anchor
                // with default speeds, tile (2,1) gives (2/4 + 1/1) × delay = 1.5 × delay.
                return (x / x_speed + y / y_speed) * delay;
            };
        }

        public static TileDelayFunc DistanceAbsolute(WorldGridAnchor anchor, float delay, Vector3 sourcePos)
        {
            Vector2 sourceCoord = anchor.Handle.WorldToGrid(sourcePos);

            return (x, y) =>
            {
                var tile = new Vector2(x, y);
                var distance = Vector2.Distance(tile, sourceCoord);
    
                return distance * delay;
            };
        }

        public static TileDelayFunc DistanceNormalized(WorldGridAnchor anchor, float delay, Vector3 sourcePos)
        {
            var func = DistanceAbsolute(anchor, delay, sourcePos);
            // Scans every tile for the smallest already scaled value and subtracts it, so the
            // closest tile starts at 0; with no tiles, minDistance stays float.MaxValue.
            float minDistance = float.MaxValue;

            for (int y = 0; y < anchor.Height; y++)
            {
                for (int x = 0; x < anchor.Width; x++)
                {
                    float distance = func(x, y);
                    if (distance < minDistance)
                        minDistance = distance;
                }
            }

            return AddDelay(func, -minDistance);
        }

        public static TileDelayFunc DirectionAbsolute(WorldGridAnchor anchor, float delay, Vector3 sourcePos)
        {
            Vector2 anchorCoord = anchor.Handle.WorldToGrid(anchor.transform.position, false);
            Vector2 sourceCoord = anchor.Handle.WorldToGrid(sourcePos);
            // This is a unit vector from the source toward the anchor; if both map to the same
            // grid point it is zero, and every tile gets 0.
            var direction = (anchorCoord - sourceCoord).normalized;

            return (x, y) =>
            {
                var tile = new Vector2(x, y);
                var coordDiff = tile - sourceCoord;
                // Only the offset along that direction counts, so tiles form lines across it, and
                // Abs gives tiles behind the source the same delay as those ahead.
                var distance = Mathf.Abs(Vector2.Dot(coordDiff, direction));

                return distance * delay;
            };
        }

        public static TileDelayFunc Plus(WorldGridAnchor anchor, float delay, Vector3 sourcePos)
        {
            var func = DistanceNormalized(anchor, delay, sourcePos);
            var coordinate = anchor.Handle.WorldToGrid(sourcePos);
            // Mathf.RoundToInt rounds .5 to the even integer, so 2.5 picks row or column 2.
            int source_x = Mathf.RoundToInt(coordinate.x);
            int source_y = Mathf.RoundToInt(coordinate.y);

            return (x, y) =>
            {
                if (x == source_x || y == source_y)
                    return func(x, y);
                return -1f;
            };
        }

        public static TileDelayFunc Lookup(int[,] table, float delay)
        {
            int width = table.GetLength(1);
            int height = table.GetLength(0);

            return (x, y) =>
            {
                if (x < 0 || x >= width || y < 0 || y >= height)
                    return -1f;

                // Row 0 of the table is the top, so y counts up from the last row: with 3 rows, y
                // 0 reads table[2, x].
                return table[height - 1 - y, x] * delay;
            };
        }
    }
}
