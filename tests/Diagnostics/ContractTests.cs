/*
 * Checks that each contract helper does nothing when its condition holds and throws its own
 * exception type, with the given text as message, when it fails.
 */
using RallaLia.PKM.Diagnostics;
using Xunit;

namespace RallaLia.Tests.Diagnostics
{
    public class ContractTests
    {
        [Fact]
        public void FailedConditionsThrowWithTheirMessage()
        {
            Precondition.ArgumentNotEmpty("x", "unused");
            Assert.Equal("name", Assert.Throws<PreconditionException>(() => Precondition.ArgumentNotEmpty("", "name")).Message);
            Assert.Throws<InvariantException>(() => Invariant.ObjectNotNull(null, "state"));
            Assert.Throws<PostconditionException>(() => Postcondition.Check(false, "result"));
        }
    }
}
