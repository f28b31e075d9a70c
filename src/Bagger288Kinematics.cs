/*
 * Gives the bucket wheel's contact point relative to the machine from tower yaw and boom pitch,
 * using a 4-tile boom on a 2-high tower at (0, 1); yaw 0 and pitch -30° give (0, 4.46, 0).
 */
using Mafi;

namespace Bagger288Mod;

public static class Bagger288Kinematics
{
    private const float BOOM_LENGTH = 4f, TOWER_HEIGHT = 2f;

    public static readonly RelTile2f TowerLocalXy = new(0f, 1f);

    public static RelTile3f GetDigContactLocal(AngleDegrees1f yaw, AngleDegrees1f pitch)
    {
        float reach = BOOM_LENGTH * MathF.Cos(pitch.Radians);
        return new RelTile3f(TowerLocalXy.X + reach * MathF.Sin(yaw.Radians), TowerLocalXy.Y + reach * MathF.Cos(yaw.Radians), TOWER_HEIGHT + BOOM_LENGTH * MathF.Sin(pitch.Radians));
    }
}
