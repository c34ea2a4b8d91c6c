/*
 * Checks that changing the bookmark direction in the defect data reaches each presenter registered
 * with the bookmarks registrar exactly once. A recording presenter keeps every direction it is
 * told, so the test can count the notices per presenter.
 */
using System.Collections.Generic;
using TubeContracts.Rollmap;
using TubeSystem.Objects;
using Xunit;

namespace TubeScan.Tests.TubeSystem
{
    public class BookmarkPresentersTests
    {
        private class Presenter : IDefectBookmarksPresenter
        {
            public readonly List<bool> Directions = new List<bool>();

            public void NotifyUpdate(bool aReverseDirection, IDefectBookmarksData defectBookmarksData)
            {
                Directions.Add(aReverseDirection);
            }
        }

        [Fact]
        public void EveryRegisteredPresenterIsToldOnceWhenTheBookmarkDirectionChanges()
        {
            var registrar = new nqBookmarksPresentersRegistrar();
            var data = new DefectsData(new nqDefectPresentersRegistrar(), registrar);
            var rollMap = new Presenter();
            var strobeWindow = new Presenter();
            var closed = new Presenter();
            registrar.RegisterPresenter(rollMap);
            // The same presenter is registered twice yet gets one notice, so a second registration
            // adds no duplicate.
            registrar.RegisterPresenter(rollMap);
            registrar.RegisterPresenter(strobeWindow);
            registrar.RegisterPresenter(closed);
            // A presenter that is unregistered before the change gets no notice at all.
            registrar.UnregisterPresenter(closed);

            data.Bookmarks.ReverseDirection = true;
            // The second assignment does not change the value, and every list holds a single
            // entry, so an unchanged direction raises no notice.
            data.Bookmarks.ReverseDirection = true;

            Assert.Equal(new[] { true }, rollMap.Directions);
            Assert.Equal(new[] { true }, strobeWindow.Directions);
            Assert.Empty(closed.Directions);
        }
    }
}
