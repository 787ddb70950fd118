namespace Scan.DataTypes.TransformationMatrix;

/// <summary>
/// A 2x2 linear transform in the drawing plane (y pointing down, as in WPF). ScanModulePanel.xaml
/// rotates its laser cross by the Angle of LaserCrossFix.
/// </summary>
public class MatrixTransform
{
    /// <summary>
    /// The laser cross is drawn upright over the side-view image of the bridge, so its fix is the
    /// identity matrix and turns it by 0 degrees.
    /// </summary>
    public static MatrixTransform LaserCrossFix { get; } = new MatrixTransform(1, 0, 0, 1);

    public MatrixTransform(double m11, double m12, double m21, double m22)
    {
        M11 = m11;
        M12 = m12;
        M21 = m21;
        M22 = m22;
    }

    public double M11 { get; }
    public double M12 { get; }
    public double M21 { get; }
    public double M22 { get; }

    /// <summary>
    /// The rotation in degrees that the matrix applies to the x axis, e.g. (0, 1, -1, 0) gives 90.
    /// </summary>
    public double Angle => Math.Atan2(M12, M11) * 180.0 / Math.PI;
}
