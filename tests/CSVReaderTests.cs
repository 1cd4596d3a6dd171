/*
 * Checks CSVReader.Parse by turning each parsed row into an array, so Assert.Equal compares
 * values: quoted fields, dropped carriage returns, and how the end of the text ends a row.
 */
using System.Linq;
using Xunit;

// CSVReader.Parse: the reader of the game's translation table.
public class CSVReaderTests
{
    static string[][] Rows(string csv) => CSVReader.Parse(csv).Select(r => r.ToArray()).ToArray();

    [Fact]
    public void Quotes_KeepCommasAndNewlines_DoubledQuoteBecomesOne()
    {
        Assert.Equal(new[] { new[] { "a,b", "one\ntwo", "say \"hi\"" }, new[] { "c" } },
            Rows("\"a,b\",\"one\ntwo\",\"say \"\"hi\"\"\"\nc"));
    }

    [Fact]
    public void CarriageReturns_AreDropped_InsideQuotesToo()
    {
        Assert.Equal(new[] { new[] { "a", "x\ny" }, new[] { "c", "d" } }, Rows("a,\"x\r\ny\"\r\nc,d\r"));
    }

    [Fact]
    public void TrailingComma_EndsWithAnEmptyField_ALineBreakOrQuoteAtTheEndAddsNone()
    {
        // A trailing comma closes one more field, which is empty.
        Assert.Equal(new[] { new[] { "a", "" }, new[] { "b", "c", "" } }, Rows("a,\nb,c,"));
        Assert.Equal(new[] { new[] { "a", "b" } }, Rows("a,b\n"));
        Assert.Equal(new[] { new[] { "a", "b" } }, Rows("a,\"b\""));
    }
}
