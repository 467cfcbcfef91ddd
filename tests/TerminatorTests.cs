/*
 * Opens a session on a drawing, clicks the terminator button and feeds it newline-separated
 * answers, then checks the terminator text box. A site feature line shows up as "S->" plus its
 * name. A corridor feature line shows up as the corridor and the point code joined by "->". Any
 * other answer leaves the earlier terminator unchanged.
 */
using System.Windows.Forms;
using Xunit;

namespace Drip.Tests
{
    public class TerminatorTests
    {
        [Fact]
        public void SiteFeatureLineBecomesTheTerminator()
        {
            using (var session = new DripSession("plane.drawing"))
            {
                // A single answer picks the site feature line "Edge".
                session.Click("btnTerminator", "Edge\n");

                Assert.Equal("S->Edge", session.Text("txtTerminator"));
            }
        }

        [Fact]
        public void CorridorFeatureLineWithThePointCodeBecomesTheTerminator()
        {
            using (var session = new DripSession("plane.drawing"))
            {
                // The corridor comes first and the point code second, giving "Road->Lip".
                session.Click("btnTerminator", "Road\nLip\n");

                Assert.Equal("Road->Lip", session.Text("txtTerminator"));
            }
        }

        [Fact]
        public void AnotherObjectNoAnswerOrAMissingCodeChangesNothing()
        {
            using (var session = new DripSession("plane.drawing"))
            {
                session.Click("btnTerminator", "Edge\n");
                // The three answer sets are another object, an escape and no input at all. Each
                // one must keep the earlier terminator, show a warning and leave the form enabled.
                foreach (string answers in new[] { "Plane\n", "ESC\n", "" })
                {
                    session.Click("btnTerminator", answers);
                    Assert.Equal("S->Edge", session.Text("txtTerminator"));
                    Assert.NotEqual("", session.Text("lblWarnings"));
                    Assert.True(session.Form.Enabled);
                }

                // A point code that does not match leaves the terminator as it was, but no warning
                // is asserted for this case.
                session.Click("btnTerminator", "Road\nCrown\n");
                Assert.Equal("S->Edge", session.Text("txtTerminator"));
                Assert.True(session.Form.Enabled);
            }
        }
    }
}
