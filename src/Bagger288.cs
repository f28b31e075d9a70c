using Mafi;
using System;

namespace Bagger288Mod
{
    /// <summary>
    /// Utility methods for managing the Bagger288's planned area and scanning.
    /// </summary>
    public class Bagger288PlannerUtils
    {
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
            float dist = (float)Math.Sqrt((double)(delta.X.ToFloat() * delta.X.ToFloat() + delta.Y.ToFloat() * delta.Y.ToFloat()));
            digRadiusMin = Math.Max(0f, dist - proto.DigBackTiles);
            digRadiusMax = dist + proto.DigForwardTiles;

            int minX = int.MaxValue;
            int maxX = int.MinValue;
            int minY = int.MaxValue;
            int maxY = int.MinValue;
            ExpandContactBounds(AngleDegrees1f.Zero, pitch, proto, ref minX, ref maxX, ref minY, ref maxY);
            ExpandContactBounds(proto.TowerYawMax, pitch, proto, ref minX, ref maxX, ref minY, ref maxY);
            ExpandContactBounds(proto.TowerYawMin, pitch, proto, ref minX, ref maxX, ref minY, ref maxY);
            ExpandContactBounds(90.Degrees(), pitch, proto, ref minX, ref maxX, ref minY, ref maxY);
            ExpandContactBounds((-90).Degrees(), pitch, proto, ref minX, ref maxX, ref minY, ref maxY);

            halfWidth = Math.Max(Math.Abs(minX), Math.Abs(maxX));
            yMin = minY;
            yMax = Math.Max(yMin, maxY);
            boundsReady = true;
        }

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

}
