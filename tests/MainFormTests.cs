/*
 * Creates the database, then runs with two data files of which only a is in the table list, so
 * only a's ids 10, 11 and 12 are expected.
 */
using Xunit;

public class MainFormTests
{
    [Fact]
    public void CommandLineRunOpensImportsAndCloses()
    {
        using (var db = new TestDb())
        {
            Assert.Equal(0, db.Run(false, "-1133819490", db.Target(), "x"));
            db.Names();
            var a = DataFile.Write(db.File("a.dat"), 6.5f, 10);
            var b = DataFile.Write(db.File("b.dat"), 3f, 20);
            Assert.Equal(0, db.Run(false, a, db.Target(), "objects;" + a, b, "-1133819373"));
            Assert.Equal("10,11,12", db.Scalar("SELECT GROUP_CONCAT(o_id ORDER BY o_id) FROM objects"));
        }
    }
}
