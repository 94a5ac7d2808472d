using Xunit;

namespace CalraRel.Tests
{
    public class LibraryTests
    {
    }
}
