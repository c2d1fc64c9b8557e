/*
 * Checks that a freshly built collection record carries product version 3.3.0, data format version
 * 2, and a UTC start time taken during construction.
 */
using System;
using Radar.SystemCollector.Entities;
using Xunit;

namespace Radar.SystemCollector.Tests
{
    public class CollectionInfoTests
    {
        [Fact]
        public void NewCollectionInfoCarriesTheBuiltProductVersionAndItsDataFormat()
        {
            var before = DateTime.UtcNow;

            var info = new CollectionInfo();

            Assert.Equal("3.3.0", info.ProductVersion);
            Assert.Equal(2, info.DataFormatVersion);
            Assert.InRange(info.StartDateTime, before, DateTime.UtcNow);
        }
    }
}
