using Evmenia.DranoNo.Windows.WinForms;
using Xunit;

namespace Tests
{
    // A customer/supplier keeps its address and its phones in one field each (J30); the edit dialog, the list, the
    // Excel export and the express label of a stock-out split them back.
    public class CompanyFieldTests
    {
        [Fact]
        public void AddressAndPhonesSplitAsMerged()
        {
            Assert.Equal(new[] { "浙江省", "杭州市", "西湖区", "文三路 1号" },
                FrmCompanyBasic.SplitAddress(FrmCompanyBasic.MergeAddress("浙江省", "杭州市", "西湖区", "文三路 1号")));
            Assert.Equal(new[] { "", "", "", "文三路1号" }, FrmCompanyBasic.SplitAddress(FrmCompanyBasic.MergeAddress("", "", "", "文三路1号")));
            Assert.Equal(new[] { "0571-88888888", "13800000000" },
                FrmCompanyBasic.SplitPhone(FrmCompanyBasic.MergePhone("0571-88888888", "13800000000")));
            Assert.Equal(new[] { "", "13800000000" }, FrmCompanyBasic.SplitPhone(FrmCompanyBasic.MergePhone("", "13800000000")));
        }
    }
}
