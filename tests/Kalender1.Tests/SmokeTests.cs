using Xunit;

namespace Kalender1.Tests
{
  public class SmokeTests
  {
    [Fact]
    public void Placeholder() { Assert.True(true); }
  }
}
