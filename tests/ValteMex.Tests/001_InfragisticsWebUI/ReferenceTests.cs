/*
 * Tests how the calc engine resolves references, using a small tree built in memory. Node
 * implements the RefBase lookups over a grid of five rows, each holding one cell. The tests
 * resolve paths, ranges and bad input against that tree. Absolute names come out as
 * //Grid/Row(2)/Cell, and a cell's value is ten times its row's index.
 */
using System.Collections.Generic;
using Infragistics.WebUI.CalcEngine;
using Xunit;

namespace ValteMex.Tests.InfragisticsWebUI
{
    public class ReferenceTests
    {
        /// <summary>A grid "//Grid" of rows Row(0..4), each holding a Cell worth ten times the row number.</summary>
        private sealed class Node : RefBase
        {
            private readonly Node _parent;
            private readonly string _name;
            private readonly int _index;
            private readonly List<Node> _children = new List<Node>();

            /// <summary>
            /// Each node adds itself to its parent's children when it is built, so creating a child
            /// is all it takes to put it in the tree; an index below zero means the element is
            /// unindexed.
            /// </summary>
            public Node(Node parent, string name, int index)
            {
                _parent = parent;
                _name = name;
                _index = index;
                if (parent != null)
                    parent._children.Add(this);
            }

            public static Node Grid()
            {
                Node grid = new Node(null, "Grid", -1);
                for (int i = 0; i < 5; i++)
                    new Node(new Node(grid, "Row", i), "Cell", -1);
                return grid;
            }

            public override RefBase BaseParent { get { return _parent; } }
            public override string ElementName { get { return _index < 0 ? _name : _name + "(" + _index + ")"; } }
            public override string AbsoluteName { get { return _parent == null ? "//" + _name : _parent.AbsoluteName + "/" + ElementName; } }
            public override bool IsDataReference { get { return _name == "Cell"; } }
            /// <summary>
            /// A cell's value comes from its row: the cell under Row(3) is worth 30.
            /// </summary>
            public override UltraCalcValue Value { get { return new UltraCalcValue(_parent._index * 10); } }

            protected override RefBase FindRoot()
            {
                // Only the grid has no parent, so it is its own root; every other node leaves the
                // search to RefBase.
                return _parent == null ? this : base.FindRoot();
            }

            public override IUltraCalcReference FindItem(string name)
            {
                return Find(name, -1);
            }

            public override IUltraCalcReference FindItem(string name, int index, bool isRelative)
            {
                // A relative index is added to this node's own index: on the grid, whose index is
                // -1, FindItem("Row", 1, true) looks for Row(0).
                return Find(name, isRelative ? _index + index : index);
            }

            /// <summary>
            /// Lookups by string index, for all items and for summaries are not supported by this
            /// tree and always yield reference errors.
            /// </summary>
            public override IUltraCalcReference FindItem(string name, string index)
            {
                return new UltraCalcReferenceError(name);
            }

            public override IUltraCalcReference FindAll(string name)
            {
                return new UltraCalcReferenceError(name);
            }

            public override IUltraCalcReference FindSummaryItem(string name)
            {
                return new UltraCalcReferenceError(name);
            }

            private IUltraCalcReference Find(string name, int index)
            {
                Node found = _children.Find(c => c._name == name && c._index == index);
                // A miss gives an error naming the element and index, such as Row(9).
                return found != null ? (IUltraCalcReference)found : new UltraCalcReferenceError(name + "(" + index + ")", "not found");
            }
        }

        [Theory]
        [InlineData("//Grid/Row(2)/Cell", 20)]
        [InlineData("/Row(4)/Cell", 40)]
        [InlineData("Cell", 10)]
        [InlineData("../Row(3)/Cell", 30)]
        public void CreateReferenceWalksTheParsedPath(string path, int expected)
        {
            // The paths are resolved from Row(1): a bare Cell is taken relative to it (10), ..
            // climbs to the grid (30), and a single leading slash starts from the root (40).
            RefBase row1 = (RefBase)Node.Grid().FindItem("Row", 1, false);
            IUltraCalcReference found = row1.CreateReference(path);
            // Whatever the path form, resolution yields an unanchored reference, not the Node
            // itself.
            Assert.IsType<RefUnAnchored>(found);
            Assert.Equal(expected, found.Value.ToInt());
        }

        [Theory]
        [InlineData("//Grid/Row(9)/Cell")]
        [InlineData("")]
        [InlineData("//Grid/./Cell")]
        public void UnresolvablePathsGiveReferenceErrors(string path)
        {
            // A missing row index, an empty path and a . segment must all come back as reference
            // errors rather than throw.
            IUltraCalcReference found = Node.Grid().CreateReference(path);
            Assert.IsType<UltraCalcReferenceError>(found);
            Assert.Equal(UltraCalcErrorCode.Reference, found.Value.ToErrorValue().Code);
        }

        [Fact]
        public void RangeEnumeratesAndContainsTheCellsBetweenItsEnds()
        {
            // The ends are given with the higher row first, yet enumeration still runs from Row(1)
            // to Row(3) and gives 10, 20, 30. Contains takes a parsed path and tests whether it
            // lies between the ends.
            RefRange range = (RefRange)Node.Grid().CreateRange("//Grid/Row(3)/Cell", "//Grid/Row(1)/Cell");
            List<int> values = new List<int>();
            foreach (RefBase cell in range)
                values.Add(cell.Value.ToInt());
            Assert.Equal(new[] { 10, 20, 30 }, values);
            Assert.True(range.Contains(new RefParser("//Grid/Row(2)/Cell")));
            Assert.False(range.Contains(new RefParser("//Grid/Row(4)/Cell")));
        }

        [Fact]
        public void RangeEndsOfDifferentShapeAreRefused()
        {
            Node grid = Node.Grid();
            RefBase cell = (RefBase)grid.CreateReference("//Grid/Row(1)/Cell");
            RefBase row = (RefBase)grid.FindItem("Row", 2, false);
            // Both ends of a range must have the same shape; a cell end with a row end makes the
            // constructor throw.
            Assert.Throws<UltraCalcException>(() => new RefRange(cell, row));
        }
    }
}
