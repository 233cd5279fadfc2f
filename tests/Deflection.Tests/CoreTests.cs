/*
 * Checks the numeric and utility building blocks on their own, with no app or host started. It
 * covers unit conversion and significant-figure rounding of values with units, vector and matrix
 * arithmetic, CSV parsing, and JSON and YAML round trips of a plain record. Each test builds its
 * input inline and compares the result with hand-worked numbers.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using ixtaro.numerics;
using jalrofen.util;
using jalrofen.vectors;
using Xunit;

namespace Deflection.Tests;

public class CoreTests
{
    [Fact]
    public void ValueWithUnitsConvertsBetweenUnitFamilies()
    {
        // 2 in × 25.4 mm/in = 50.8 mm; 1 kip is 4.4482216152605 kN; an inch⁴ in mm⁴ is 25.4⁴ =
        // 645.16² = 416231.4256, checked to three places.
        var length = 2.0.withUnitsOf(LengthUnits.Inch.key);
        Assert.Equal(50.8, length.expressInUnits(LengthUnits.Millimeter.key), 9);

        var force = 1.0.withUnitsOf(ForceUnits.Kip.key);
        Assert.Equal(4.4482216152605, force.expressInUnits(ForceUnits.KiloNewton.key), 9);

        var inertia = 1.0.withUnitsOf(InertiaUnits.Inch.key);
        Assert.Equal(416231.4256, inertia.expressInUnits(InertiaUnits.Millimeter.key), 3);
    }

    [Fact]
    public void ValueWithUnitsRoundsToThreeSignificantFiguresInItsDisplayUnits()
    {
        // 1234.5678 mm is 1.2345678 m, and three significant figures in metres give 1.23. The
        // rounded value keeps metres as its units and does not fall back to millimetres.
        var value = 1234.5678.withUnitsOf(LengthUnits.Millimeter.key).ConvertUnits(LengthUnits.Meter.key);
        var rounded = value.withSigFigs();
        Assert.Equal(1.23, rounded.value, 12);
        Assert.Equal(LengthUnits.Meter.key, rounded.units);
    }

    [Fact]
    public void VectorAndMatrixArithmetic()
    {
        Vector a = (1.0, 2.0);
        Vector b = (3.0, 5.0);
        // + and * act element by element: [1+3, 2+5] = [4, 7] and [1·3, 2·5] = [3, 10].
        Assert.Equal(new[] { 4.0, 7.0 }, (a + b).values);
        Assert.Equal(new[] { 3.0, 10.0 }, (a * b).values);

        // The determinant is 4·6 − 7·2 = 10, so the inverse exists, and m times it must be the
        // identity to twelve places.
        var m = new Matrix(new double[,] { { 4, 7 }, { 2, 6 } });
        var product = m * m.Inverse;
        Assert.Equal(1, product[0, 0], 12);
        Assert.Equal(0, product[0, 1], 12);
        Assert.Equal(0, product[1, 0], 12);
        Assert.Equal(1, product[1, 1], 12);

        // a row vector times a matrix: [1 2] * [[4 7] [2 6]] = [8 19]
        Assert.Equal(new[] { 8.0, 19.0 }, (a * m).values);

        // exp(-a x² - b y²) with the coefficients given once, as with a coefficient for each element
        Assert.Equal(new[] { System.Math.Exp(-10), System.Math.Exp(-29) }, Vector.negexpAxxBxx(1.0, a, 1.0, b).values);
    }

    [Fact]
    public void CsvReaderSplitsQuotedCellsAndChecksColumnCount()
    {
        // The quoted third cell of the first data row holds a comma, which must stay inside that
        // cell rather than split it.
        var csv = "designation,A,note\nW8x10,2.96,\"light, wide\"\nW8x13,3.84,plain\n";
        (string name, int index)[] header = null;
        var rows = new List<string[]>();
        new CsvReader().process(new MemoryStream(Encoding.UTF8.GetBytes(csv)), h => header = h, (row, _) => rows.Add(row));

        // The header callback gets (name, column index) pairs, and the index counts from 0, so the
        // second column is ("A", 1).
        Assert.Equal(("A", 1), header[1]);
        Assert.Equal(2, rows.Count);
        Assert.Equal("light, wide", rows[0][2]);

        // a row with more cells than the header is refused
        Assert.Throws<System.Exception>(() => new CsvReader().process(new MemoryStream(Encoding.UTF8.GetBytes("a,b\n1,2,3\n")), _ => { }, (row, _) => { }));
    }

    /// <summary>
    /// A plain record with a string, a nullable number and a list, so both serializers meet scalar,
    /// null and collection members.
    /// </summary>
    class sample_record
    {
        public string name { get; set; }
        public double? depth { get; set; }
        public List<int> spans { get; set; }
    }

    [Fact]
    public void JsonAndYamlRoundTrip()
    {
        var src = new sample_record { name = "W8x10", depth = 7.89, spans = new List<int> { 3, 4 } };

        // The JSON round trip is checked by name, depth and list length; the YAML one below is
        // checked by the second list element.
        var json = JsonUtils.deserialize<sample_record>(JsonUtils.serialize(src));
        Assert.Equal(("W8x10", 7.89, 2), (json.name, json.depth, json.spans.Count));

        var yaml = YamlUtils.serialize(src);
        var back = YamlUtils.deserialize<sample_record>(yaml);
        Assert.Equal(("W8x10", 7.89, 4), (back.name, back.depth, back.spans[1]));

        // null members are omitted from the YAML and come back null
        var sparse = YamlUtils.deserialize<sample_record>(YamlUtils.serialize(new sample_record { name = "x" }));
        Assert.Null(sparse.depth);
    }
}
