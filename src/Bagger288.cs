/*
 * Computes the excavator's dig window once from its kinematics and prototype extents, then on each
 * simulation tick either mines one terrain unit into a per-product buffer, advances one tile,
 * backs up one tile or stops. SimUpdate triggers EnsureScanBounds on the first tick, which fills
 * the radius band and rectangle fields that digOrWait then scans, offset forward by
 * TraveledForwardTiles. Each output port keeps its own product list.
 */
using Mafi;
using Mafi.Core.Products;
using System;

namespace Bagger288Mod
{
    /// <summary>
    /// Utility methods for managing the Bagger288's planned area and scanning.
    /// </summary>
    public class Bagger288PlannerUtils
    {
        /// <summary>
        /// Runs at most once, guarded by boundsReady. The radius band comes from the distance
        /// between tower and bucket contact at zero yaw: with distance 20, back 3 and forward 5 it
        /// is 17 to 25, and a back value above 20 clamps the minimum to 0.
        /// </summary>
        public static void EnsureScanBounds(
                Bagger288Proto proto,
                ref bool boundsReady,
                ref float digRadiusMin,
                ref float digRadiusMax,
                ref int yMin,
                ref int yMax,
                ref int halfWidth)
        {
            if (boundsReady)
            {
                return;
            }

            var pitch = proto.BoomPitchLowered;
            RelTile2f towerXy = Bagger288Kinematics.TowerLocalXy;
            RelTile2f bucket0 = Bagger288Kinematics.GetDigContactLocal(
                AngleDegrees1f.Zero,
                pitch).Xy;
            RelTile2f delta = bucket0 - towerXy;
            float dist = (float)Math.Sqrt(delta.X.ToFloat() * delta.X.ToFloat() + delta.Y.ToFloat() * delta.Y.ToFloat());
            digRadiusMin = Math.Max(0f, dist - proto.DigBackTiles);
            digRadiusMax = dist + proto.DigForwardTiles;

            // Sentinels let the first ExpandContactBounds call overwrite all four values.
            int minX = int.MaxValue;
            int maxX = int.MinValue;
            int minY = int.MaxValue;
            int maxY = int.MinValue;
            // Samples the contact point at zero yaw, both prototype yaw limits and ±90 degrees,
            // and takes the union of the padded boxes around them.
            ExpandContactBounds(AngleDegrees1f.Zero, pitch, proto, ref minX, ref maxX, ref minY, ref maxY);
            ExpandContactBounds(proto.TowerYawMax, pitch, proto, ref minX, ref maxX, ref minY, ref maxY);
            ExpandContactBounds(proto.TowerYawMin, pitch, proto, ref minX, ref maxX, ref minY, ref maxY);
            ExpandContactBounds(90.Degrees(), pitch, proto, ref minX, ref maxX, ref minY, ref maxY);
            ExpandContactBounds((-90).Degrees(), pitch, proto, ref minX, ref maxX, ref minY, ref maxY);

            // Makes the width symmetric around x = 0. For example, minX -7 and maxX 4 give
            // halfWidth 7, so columns -7..7 are scanned.
            halfWidth = Math.Max(Math.Abs(minX), Math.Abs(maxX));
            yMin = minY;
            yMax = Math.Max(yMin, maxY);
            boundsReady = true;
        }

        /// <summary>
        /// Rounds the contact XY to whole tiles, pads it by the prototype's left, right, back and
        /// forward dig tiles, and widens the running bounds to include it.
        /// </summary>
        private static void ExpandContactBounds(
                AngleDegrees1f yaw,
                AngleDegrees1f pitch,
                Bagger288Proto proto,
                ref int minX,
                ref int maxX,
                ref int minY,
                ref int maxY)
        {
            RelTile3f contact = Bagger288Kinematics.GetDigContactLocal(yaw, pitch);
            RelTile2f xy = contact.Xy;
            int cx = xy.X.ToIntRounded();
            int cy = xy.Y.ToIntRounded();
            minX = Math.Min(minX, cx - proto.DigLeftTiles);
            maxX = Math.Max(maxX, cx + proto.DigRightTiles);
            minY = Math.Min(minY, cy - proto.DigBackTiles);
            maxY = Math.Max(maxY, cy + proto.DigForwardTiles);
        }
    }

    public enum Bagger288Phase
    {
        NotReady,
        Digging,
        Finished,
    }

    public class Bagger288(Bagger288Proto proto, Vector2i startTile, TerrainManager terrain)
    {
        private readonly Dictionary<ProductProto, ProductBuffer> m_buffers = new();
        /// <summary>
        /// Builds one product list for each element of OutputPortNames; port indices passed to the
        /// methods below index into this array.
        /// </summary>
        private readonly List<ProductProto>[] m_portProducts = proto.OutputPortNames.Select(_ => new List<ProductProto>()).ToArray();
        private bool m_boundsReady;
        private float m_digRadiusMin, m_digRadiusMax;
        private int m_yMin, m_yMax, m_halfWidth;

        public int TraveledForwardTiles { get; private set; }
        public int MaxAdvanceForwardTiles { get; set; } = 10;
        public bool ReverseAfterMaxAdvance { get; set; }
        public bool IsReversing { get; set; }
        public Bagger288Phase Phase { get; set; }
        public IEnumerable<IProductBuffer> OutputBuffers => m_buffers.Values;
        public int OutputPortsCount => m_portProducts.Length;
        public string OutputPortNames => proto.OutputPortNames;
        public ProductProto[] AllSupportedProducts => proto.MinedProducts;

        public List<ProductProto> GetPortProducts(int port) => m_portProducts[port];
        public void AddProductPortIndex(ProductProto product, int port) => m_portProducts[port].Add(product);
        public void RemoveProductPortIndex(ProductProto product, int port) => m_portProducts[port].Remove(product);
        /// <summary>
        /// True when any port's list contains the product.
        /// </summary>
        public bool IsPortSetForProduct(ProductProto product) => m_portProducts.Any(products => products.Contains(product));

        public void SimUpdate()
        {
            if (Phase == Bagger288Phase.NotReady)
            {
                Bagger288PlannerUtils.EnsureScanBounds(proto, ref m_boundsReady, ref m_digRadiusMin, ref m_digRadiusMax, ref m_yMin, ref m_yMax, ref m_halfWidth);
                Phase = Bagger288Phase.Digging;
            }

            // While moving forward, digOrWait returning true means a unit was mined or minable
            // product remains behind full buffers, so the machine holds position. A reversing
            // machine never digs.
            if (Phase == Bagger288Phase.Finished || (!IsReversing && digOrWait()))
            {
                return;
            }

            // Moves forward one tile only on ticks where the current window has nothing minable,
            // up to MaxAdvanceForwardTiles.
            if (!IsReversing && TraveledForwardTiles < MaxAdvanceForwardTiles)
            {
                TraveledForwardTiles++;
                return;
            }

            // Reversing starts only if enabled and continues while TraveledForwardTiles is
            // positive. For example, at 10 it counts down one per tick. At 0 the flag clears and
            // the phase becomes Finished, which is also what happens at the limit when reversing
            // is off.
            IsReversing = (IsReversing || ReverseAfterMaxAdvance) && TraveledForwardTiles > 0;
            if (IsReversing)
            {
                TraveledForwardTiles--;
            }
            else
            {
                Phase = Bagger288Phase.Finished;
            }
        }

        /// <summary>
        /// Walks rows yMin..yMax and columns -halfWidth..halfWidth. It keeps only tiles whose
        /// distance from the tower lies within the radius band and that hold a mined product, and
        /// it mines at most one unit per call.
        /// </summary>
        private bool digOrWait()
        {
            bool productLeft = false;
            for (int y = m_yMin; y <= m_yMax; y++)
            {
                for (int x = -m_halfWidth; x <= m_halfWidth; x++)
                {
                    RelTile2f delta = new RelTile2f(x, y) - Bagger288Kinematics.TowerLocalXy;
                    float dist = MathF.Sqrt(delta.X * delta.X + delta.Y * delta.Y);
                    // Shifts the window along world y by the distance travelled, so each forward
                    // step exposes a new row.
                    Vector2i tile = startTile + new Vector2i(x, y + TraveledForwardTiles);
                    ProductProto product = terrain.GetProductAt(tile);
                    if (dist < m_digRadiusMin || dist > m_digRadiusMax || !proto.MinedProducts.Contains(product))
                    {
                        continue;
                    }

                    productLeft = true;
                    // Creates a buffer with the prototype capacity the first time a product is
                    // seen.
                    ProductBuffer buffer = m_buffers.GetValueOrDefault(product) ?? (m_buffers[product] = new(proto.BufferCapacity, product));
                    // A full buffer skips the tile, but productLeft is already set, so the caller
                    // waits instead of advancing.
                    if (buffer.Quantity >= buffer.Capacity)
                    {
                        continue;
                    }

                    terrain.MineUnit(tile);
                    buffer.StoreAsMuchAs(new(1));
                    return true;
                }
            }

            return productLeft;
        }
    }
}
