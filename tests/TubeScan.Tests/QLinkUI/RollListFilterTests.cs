/*
 * Checks that RollListFilter matches a roll's order and roll texts as substrings, ignoring case.
 * With And, every filled text must match, and an empty filter matches any roll. With Or, one match
 * is enough, and an empty filter matches nothing.
 */
using JalbeNix.QLink.UI;
using TubeContracts.Enums;
using TubeScan.Tests.TubeSystem;
using TubeSystem.Objects.Orders;
using Xunit;

namespace TubeScan.Tests.QLinkUI
{
    /// <summary>
    /// The filter the roll lists share: order and roll texts, combined with And or Or.
    /// </summary>
    public class RollListFilterTests
    {
        /// <summary>
        /// A single roll is made once and shared by all tests, which only read it.
        /// </summary>
        private static readonly RollTicket s_Roll = RollTicketTests.CreateRoll(System.IO.Path.GetTempPath(), System.IO.Path.GetTempPath());

        [Fact]
        public void AndMatchesEveryFilledTextIgnoringCase()
        {
            var filter = new RollListFilter { CombineMode = ConditionCombineMode.And };
            Assert.True(filter.IsEmpty());
            Assert.True(filter.HasMatch(s_Roll));

            filter.OrderID = "47";
            Assert.True(filter.HasMatch(s_Roll));
            // The lower-case text still matches under And, since case is ignored.
            filter.RollID = "a-1-0";
            Assert.True(filter.HasMatch(s_Roll));
            filter.RollID = "B-2";
            // "B-2" does not match the roll, so And fails even though the order text still does.
            Assert.False(filter.HasMatch(s_Roll));
        }

        [Fact]
        public void OrMatchesEitherTextButNothingWhenEmpty()
        {
            var filter = new RollListFilter { CombineMode = ConditionCombineMode.Or };
            // Under Or, an empty filter matches nothing, the opposite of And.
            Assert.False(filter.HasMatch(s_Roll));

            filter.RollID = "nothing";
            filter.OrderID = "labels";
            // The roll text matches nothing, but the order text matches, and that suffices under
            // Or.
            Assert.True(filter.HasMatch(s_Roll));
        }

        [Fact]
        public void ResetEmptiesTheTextsAndKeepsTheMode()
        {
            var filter = new RollListFilter { CombineMode = ConditionCombineMode.Or, ArticleID = "A-1", RollID = "x" };
            Assert.False(filter.IsEmpty());

            // Reset clears the article and roll texts, while the combine mode chosen earlier
            // stays.
            filter.Reset();
            Assert.True(filter.IsEmpty());
            Assert.Equal(ConditionCombineMode.Or, filter.CombineMode);
        }
    }
}
