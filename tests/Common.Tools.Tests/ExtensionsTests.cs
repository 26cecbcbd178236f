/*
 * Tests two extension methods. Inner and Outer return one shared wrapper whose IsOuter flag
 * follows the latest call while it still enumerates the source. ReplaceAll turns each run of
 * separator characters into a single replacement.
 */
using Jalmenex.Common.Tools.Extensions;
using Xunit;

namespace Jalmenex.Common.Tools.Tests
{
    public class ExtensionsTests
    {
        [Fact]
        public void InnerAndOuterReuseOneWrapper()
        {
            var source = new[] { 1, 2 };
            var inner = source.Inner();
            var outer = inner.Outer();

            Assert.Same(inner, outer);
            Assert.True(inner.IsOuter);
            Assert.False(outer.Inner().IsOuter);
            Assert.Equal(source, outer);
        }

        [Fact]
        public void ReplaceAllCollapsesRunsOfSeparators()
        {
            Assert.Equal("a-b-c", "a,,b;c".ReplaceAll(new[] { ',', ';' }, "-"));
        }
    }
}
