/*
 * Drives the program through db.Run against a test database and checks its result codes and rows:
 * a clean import of two files, a truncated file that locks the target, bad passwords and table
 * lists, and argument errors.
 */
using System.IO;
using Xunit;

public class ModeTests
{
    private const string Convert = "-1133819490";
    private const string Import = "-1133819509";

    [Fact]
    public void ConvertThenImportTwoFiles()
    {
        using (var db = new TestDb())
        {
            Assert.Equal(0, db.Run(false, Convert, db.Target(), "x"));
            db.Names();
            var a = DataFile.Write(db.File("a.dat"), 6.5f, 10);
            var b = DataFile.Write(db.File("b.dat"), 6.5f, 20);
            Assert.Equal(0, db.Run(false, Import, db.Target(), "objects;" + a + ";objects;" + b));
            // Each file gives ids firstId to firstId+2 with kinds 0, 1 and 2, so one list of two
            // pairs yields six rows.
            Assert.Equal("10:0,11:1,12:2,20:0,21:1,22:2", db.Scalar("SELECT GROUP_CONCAT(o_id, ':', o_kind ORDER BY o_id) FROM objects"));
            // Each file has one kind-1 object whose text is expected to carry an outlet name, so
            // two rows match.
            Assert.Equal(2L, db.Scalar("SELECT COUNT(*) FROM objects WHERE o_kind = 1 AND o_text LIKE '%Outlet Three%'"));
            Assert.Equal(2L, db.Scalar("SELECT COUNT(*) FROM objects WHERE o_kind = 2 AND o_text LIKE '%Doc Four%'"));
        }
    }

    [Fact]
    public void BrokenOffImportLeavesTheTargetLocked()
    {
        using (var db = new TestDb())
        {
            Assert.Equal(0, db.Run(false, Convert, db.Target(), "x"));
            var a = DataFile.Write(db.File("a.dat"), 6.5f, 10);
            using (var file = File.OpenWrite(a))
            {
                // Cutting 20 bytes makes the read fail inside the last object, so Import returns 1
                // and the temp file stays.
                file.SetLength(file.Length - 20);
            }

            Assert.Equal(1, db.Run(false, Import, db.Target(), "objects;" + a));
            // The leftover temp file makes the second run give 6 without reading the file.
            Assert.Equal(6, db.Run(false, Import, db.Target(), "objects;" + a));
        }
    }

    [Fact]
    public void WrongPasswordAndBadTableListsGiveTheirCodes()
    {
        using (var db = new TestDb())
        {
            var a = DataFile.Write(db.File("a.dat"), 6.5f, 10);
            Assert.Equal(3, db.Run(false, Import, db.Target("wrong"), "objects;" + a));
            Assert.Equal(4, db.Run(false, Import, db.Target(), "objects"));
            Assert.Equal(5, db.Run(false, Import, db.Target(), "objects;" + a + ";objects"));
        }
    }

    [Fact]
    public void ArgumentErrorsShowADialogAndExit()
    {
        using (var db = new TestDb())
        {
            Assert.Equal(2, db.Run(true, db.File("missing.dat"), db.Target(), "objects;a.dat"));
            // Too short a connection text fails inside convert and reaches the fatal-error dialog.
            Assert.Equal(1, db.Run(true, Convert, TestDb.Host + ";" + db.Name, "x"));
        }
    }
}
