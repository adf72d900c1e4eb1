using System.Collections.Generic;
using ALVIVIK.Utility;
using Xunit;

namespace NetLinkTool.Tests
{
    /// <summary>
    /// Link: the radio's answer to AT+ as MainViewModel.Thread_Rcv_RecvBackHandler reads it
    /// </summary>
    public class RegexStrTests
    {
        private const string Banner = "************Northwind Radio Co.************\r\n";

        [Fact]
        public void FullReplyGivesTheSixValuesInOrder()
        {
            string errstr = null;
            List<string> values = RegexStr.GetH800_Back_RegexStr(
                "COM0BAUD=9600\r\nCOM1BAUD=115200\r\nCHANNEL=3\r\nBANDWIDTH=250\r\nNETID=00042\r\nPOWER=27DBM\r\n" + Banner, ref errstr);

            Assert.Equal(new[] { "9600", "115200", "3", "250", "00042", "27DBM" }, values);
            Assert.Null(errstr);
        }

        [Fact]
        public void MissingKeyIsNamedAndLeftOut()
        {
            string errstr = null;
            List<string> values = RegexStr.GetH800_Back_RegexStr(
                "COM0BAUD=9600\r\nCOM1BAUD=115200\r\nCHANNEL=3\r\nBANDWIDTH=250\r\nPOWER=27DBM\r\n" + Banner, ref errstr);

            Assert.Equal(new[] { "9600", "115200", "3", "250", "27DBM" }, values);
            Assert.Contains("NETID", errstr);
        }
    }
}
