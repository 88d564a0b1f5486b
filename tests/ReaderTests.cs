/*
 * Sets up a fresh database, fills its outlet and doc name tables, and loads it through a
 * Converter. It then reads three data files written at versions 6.5, 3 and 3.9, checking the text
 * and the objects that readDataFile returns. The newest file must carry every part, with names
 * resolved per object kind, and the older ones must lack their gated fields.
 */
using System.Linq;
using Xunit;

public class ReaderTests
{
    [Fact]
    public void ReadsEveryPartWithNamesAndAnOldFileWithoutItsGatedFields()
    {
        using (var db = new TestDb())
        {
            Converter.convertData(TestDb.User, TestDb.Pass, db.Name, TestDb.Host);
            // Names inserts into the outlet and doc tables of the new database, so it comes after
            // convertData has been called on it.
            db.Names();
            var converter = new Converter();
            Assert.Equal(0, converter.loadDataFromSql(false, TestDb.Host, TestDb.User, TestDb.Pass, db.Name, TestDb.Port, "7001", false, false));

            ObjectGroup objects;
            // The written file's path goes straight to readDataFile, which fills objects through
            // the out parameter.
            var text = converter.readDataFile(DataFile.Write(db.File("new.dat"), 6.5f, 10), out objects);
            foreach (var part in new[] { "hdr-title", "blk-12", "doc-name", "src4", "trail-dst", "0xBADF00D", "0xCAFE", "table-foot", "rs-item", "sls-name", "0xD00D" })
            {
                Assert.Contains(part, text);
            }

            // Kinds must come back in file order, 0 then 1 then 2.
            Assert.Equal(new ulong[] { 0, 1, 2 }, objects.Objects.Select(o => o.Kind.GetValue()));
            var kind1 = objects.Objects[1].ObjectText();
            var kind2 = objects.Objects[2].ObjectText();
            // Ids 3 and 4 from Names resolve per kind: kind 1 shows only the outlet name, kind 2
            // only the doc name.
            Assert.Contains("Outlet Three", kind1);
            Assert.DoesNotContain("Doc Four", kind1);
            Assert.Contains("Doc Four", kind2);
            Assert.DoesNotContain("Outlet Three", objects.Objects[0].ObjectText());
            foreach (var part in new[] { "Outlet One", "Doc Two", "0x384", "0xA1", "chunk-tail", "sec-footer" })
            {
                Assert.Contains(part, kind2);
            }

            // At version 3 the trailer survives, but the block list, the doc name and the section
            // footer are left out.
            text = converter.readDataFile(DataFile.Write(db.File("old.dat"), 3f, 20), out objects);
            Assert.Contains("trail-dst", text);
            Assert.DoesNotContain("blk-12", text);
            Assert.DoesNotContain("doc-name", text);
            Assert.DoesNotContain("sec-footer", text);
            // The chunk's checksum is the file's last byte.
            Assert.Contains("-1133818475=0x5C", objects.Objects[2].ObjectText());

            // A file at exactly 3.9 still ends its header after the ninth list.
            text = converter.readDataFile(DataFile.Write(db.File("v39.dat"), 3.9f, 30), out objects);
            Assert.Contains("blk-9", text);
            Assert.DoesNotContain("blk-10", text);
            Assert.Contains("-1133818475=0x5C", objects.Objects[2].ObjectText());
        }
    }
}
