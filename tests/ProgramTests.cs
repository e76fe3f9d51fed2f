using System;
using Xunit;
using ZenviVo;

namespace Tests
{
    public class ProgramTests
    {
        [Fact]
        public void StatusToTextNamesEachStatusAndSendsTheRestToTheDefault()
        {
            Assert.Equal("AWGMGR_SUCCESS", Programmer_guide.statusToText(AWGMGR_STATUS.AWGMGR_SUCCESS));
            Assert.Equal("AWGMGR_NOT_CONNECTED", Programmer_guide.statusToText(AWGMGR_STATUS.AWGMGR_NOT_CONNECTED));
            Assert.Equal("AWGMGR_INVALID_INPUT", Programmer_guide.statusToText(AWGMGR_STATUS.AWGMGR_INVALID_INPUT));
            Assert.Equal("AWGMGR_INVALID_INSTANCE", Programmer_guide.statusToText(AWGMGR_STATUS.AWGMGR_INVALID_INSTANCE));
            Assert.Equal("AWGMGR_INCOMPATIBLE_CONFIG", Programmer_guide.statusToText(AWGMGR_STATUS.AWGMGR_INCOMPATIBLE_CONFIG));
            Assert.Equal("Invalid enumerator", Programmer_guide.statusToText(AWGMGR_STATUS.AWGMGR_UNINITIALIZED_INSTANCE));
            Assert.Equal("Invalid enumerator", Programmer_guide.statusToText(AWGMGR_STATUS.AWGMGR_UNSUPPORTED_OPTION));
        }
    }
}
