using System.IO;
using System.Windows.Forms;
using Xunit;

namespace CombiPorphyrin.Tests
{
    public class MassTests
    {
        static string table = Path.Combine(Path.GetDirectoryName(typeof(MassTests).Assembly.Location), "mwtable.csv");

        [Fact]
        public void ExactMassAndSimplifiedFormula()
        {
            mwcalculation mw = new mwcalculation(table);
            Assert.Equal(30.04695, mw.CaculateMW("C2H6"), 5);
            Assert.Equal("C2H6", mw.GetSimplifiedFormula("H6C2"));
            Assert.Equal(mwcalculation.ERROR, mw.CaculateMW("Xx2"));
        }
    }
}
