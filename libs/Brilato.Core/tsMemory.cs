using System;
using System.Linq;
using System.Threading;
using Native;

namespace Brilato.Core
{
    /// <summary>
    /// The image memory shared by the camera logic and the inspection (GD.Memory), allocated at
    /// the stripe size of the cameras.
    /// </summary>
    public class tsMemory : IDisposable
    {
        /// <summary>
        /// GD.Memory.
        /// </summary>
        public static tsMemory Instance => GD.Memory;

        internal tsMemory()
        {
        }

        /// <summary>
        /// Allocates the buffers: the stripe buffers requiredWidth by requiredHeight, the sync LED
        /// images one camera stripe, traversingCameraImagesLength traversing camera images, and the
        /// white balance buffers of each camera.
        /// </summary>
        public tsMemory(int requiredWidth, int requiredHeight, int numberOfCameras, int stripeWidthPerCamera, int cameraSensorHeightOfStripeCameras,
            int maxDistanceBetweenTraversingCameraImages_StripeCameraLines, int traversingCameraImagesLength, int traversingCameraImageWidth, int traversingCameraImageHeight)
        {
            CurrentWidth = requiredWidth;
            CurrentHeight = requiredHeight;
            CurrentNumberOfCameras = numberOfCameras;
            CurrentStripeWidthPerCamera = stripeWidthPerCamera;
            CurrentCameraSensorHeightOfStripeCameras = cameraSensorHeightOfStripeCameras;
            CurrentMaxDistanceBetweenTraversingCameraImages_StripeCameraLines = maxDistanceBetweenTraversingCameraImages_StripeCameraLines;
            CurrentTraversingCameraImagesLength = traversingCameraImagesLength;
            CurrentTraversingCameraImageWidth = traversingCameraImageWidth;
            CurrentTraversingCameraImageHeight = traversingCameraImageHeight;

            StripedBitmapRingBuffer = new ExclusiveNativeBuffer(0, requiredWidth, requiredHeight, true);
            mReference = Stripe();
            mReferenceClone = Stripe();
            mDefectResult = new nqRGBBuffers(requiredWidth, requiredHeight);
            mDefectResultZoom = Stripe();
            FeatureMapByte = Stripe();
            m_InspectionZones = new[] { Stripe(), Stripe() };
            m_LaneAreas = new[] { new int[requiredWidth], new int[requiredWidth] };
            m_MinRefGrRGB = new[] { new nqRGBBuffers(requiredWidth, requiredHeight), new nqRGBBuffers(requiredWidth, requiredHeight) };
            m_MaxRefGrRGB = new[] { new nqRGBBuffers(requiredWidth, requiredHeight), new nqRGBBuffers(requiredWidth, requiredHeight) };
            mMinRefGrRGBTmp = new nqRGBBuffers(requiredWidth, requiredHeight);
            mMaxRefGrRGBTmp = new nqRGBBuffers(requiredWidth, requiredHeight);
            mSnapshot = Stripe();
            mRollMapDefectMaskBuffer = Stripe();
            mRollMapDefectImageBuffer = Stripe();
            mRollMapDefectReferenceBuffer = Stripe();
            mReferenceImageSequence = Stripe();
            TraversingCameraMasterStripeSyncLedsOnImage = new ExclusiveNativeBuffer(0, requiredWidth, Math.Max(1, cameraSensorHeightOfStripeCameras), false);
            TraversingCameraMasterStripeSyncLedsOffImage = new ExclusiveNativeBuffer(0, requiredWidth, Math.Max(1, cameraSensorHeightOfStripeCameras), false);
            if (traversingCameraImagesLength > 0 && traversingCameraImageWidth > 0 && traversingCameraImageHeight > 0)
            {
                TraversingCameraImages = Enumerable.Range(0, traversingCameraImagesLength).Select(i => new ExclusiveNativeBuffer(0, traversingCameraImageWidth, traversingCameraImageHeight, false)).ToArray();
                TraversingCameraReferenceImage = new ExclusiveNativeBuffer(0, traversingCameraImageWidth, traversingCameraImageHeight, false);
            }
            TraversingCameraImageReaderWriterLockSlims = Enumerable.Range(0, TraversingCameraImages.Length).Select(i => new ReaderWriterLockSlim()).ToArray();
            for (int camera = 0; camera < numberOfCameras; camera++)
            {
                WhiteBalanceBuffer[camera] = new ExclusiveNativeBuffer(0, stripeWidthPerCamera, cameraSensorHeightOfStripeCameras, false);
                WhiteBalanceShadowBuffer[camera] = new ExclusiveNativeBuffer(0, stripeWidthPerCamera, cameraSensorHeightOfStripeCameras, false);
            }
        }

        private ExclusiveNativeBuffer Stripe()
        {
            return new ExclusiveNativeBuffer(0, CurrentWidth, CurrentHeight, false);
        }

        /// <summary>
        /// The sizes the buffers were allocated for.
        /// </summary>
        public int CurrentWidth { get; }
        public int CurrentHeight { get; }
        public int CurrentNumberOfCameras { get; }
        public int CurrentStripeWidthPerCamera { get; }
        public int CurrentCameraSensorHeightOfStripeCameras { get; }
        public int CurrentMaxDistanceBetweenTraversingCameraImages_StripeCameraLines { get; }
        public int CurrentTraversingCameraImagesLength { get; }
        public int CurrentTraversingCameraImageWidth { get; }
        public int CurrentTraversingCameraImageHeight { get; }

        /// <summary>
        /// White balance gains per camera, and the second buffer of each that is filled while
        /// the first one is in use; allocated with the memory, a camera image (stripe width by
        /// sensor height) each.
        /// </summary>
        public ExclusiveNativeBuffer[] WhiteBalanceBuffer { get; set; } = new ExclusiveNativeBuffer[GD.StripeCameraSlots];
        public ExclusiveNativeBuffer[] WhiteBalanceShadowBuffer { get; set; } = new ExclusiveNativeBuffer[GD.StripeCameraSlots];

        /// <summary>
        /// The reference image: the repeats taken as reference, all stripe cameras side by
        /// side; its rows in use are those of one repeat. Null until allocated at the stripe size.
        /// </summary>
        public ExclusiveNativeBuffer mReference { get; set; }

        /// <summary>
        /// The stripes of all cameras side by side, in a ring.
        /// </summary>
        public ExclusiveNativeBuffer StripedBitmapRingBuffer { get; }

        /// <summary>
        /// The reference copied for the min/max calculation, the defect result per channel and
        /// zoomed, and the feature map of the inspection.
        /// </summary>
        public ExclusiveNativeBuffer mReferenceClone { get; }
        public nqRGBBuffers mDefectResult { get; }
        public ExclusiveNativeBuffer mDefectResultZoom { get; }
        public ExclusiveNativeBuffer FeatureMapByte { get; }

        private readonly ExclusiveNativeBuffer[] m_InspectionZones = new ExclusiveNativeBuffer[2];
        private readonly int[][] m_LaneAreas = new int[2][];
        private readonly nqRGBBuffers[] m_MinRefGrRGB = new nqRGBBuffers[2];
        private readonly nqRGBBuffers[] m_MaxRefGrRGB = new nqRGBBuffers[2];
        private int m_ZonesIndex;
        private int m_MinMaxIndex;

        /// <summary>
        /// The inspection zones and lane areas (a value per column) in use, and their shadows the next ones are made
        /// in; ToggleInspectionZonesBuffer puts the shadows in use.
        /// </summary>
        public ExclusiveNativeBuffer InspectionZones => m_InspectionZones[m_ZonesIndex];
        public ExclusiveNativeBuffer InspectionZonesShadow => m_InspectionZones[1 - m_ZonesIndex];
        public int[] LaneAreas => m_LaneAreas[m_ZonesIndex];
        public int[] LaneAreasShadow => m_LaneAreas[1 - m_ZonesIndex];
        public bool InspectionZonesBufferReady { get; private set; }

        public void ToggleInspectionZonesBuffer()
        {
            m_ZonesIndex = 1 - m_ZonesIndex;
            InspectionZonesBufferReady = true;
        }

        /// <summary>
        /// The min/max images of the reference, their shadows and the images they are made from;
        /// ToggleMinMaxBuffer puts the shadows in use.
        /// </summary>
        public nqRGBBuffers MinRefGrRGB => m_MinRefGrRGB[m_MinMaxIndex];
        public nqRGBBuffers MaxRefGrRGB => m_MaxRefGrRGB[m_MinMaxIndex];
        public nqRGBBuffers MinRefGrRGBShadow => m_MinRefGrRGB[1 - m_MinMaxIndex];
        public nqRGBBuffers MaxRefGrRGBShadow => m_MaxRefGrRGB[1 - m_MinMaxIndex];
        public nqRGBBuffers mMinRefGrRGBTmp { get; }
        public nqRGBBuffers mMaxRefGrRGBTmp { get; }
        public bool UseShadowBufferMinMax => m_MinMaxIndex == 1;
        public bool MinMaxBufferReady { get; private set; }

        public void ToggleMinMaxBuffer()
        {
            m_MinMaxIndex = 1 - m_MinMaxIndex;
            MinMaxBufferReady = true;
        }

        /// <summary>
        /// The min/max images and the inspection zones are no longer valid (new reference).
        /// </summary>
        public void ResetShadowBuffers()
        {
            InspectionZonesBufferReady = false;
            MinMaxBufferReady = false;
        }

        /// <summary>
        /// Snapshot image, the images of a roll map defect, and the rewinder's images.
        /// </summary>
        public ExclusiveNativeBuffer mSnapshot { get; }
        public ExclusiveNativeBuffer mRollMapDefectMaskBuffer { get; }
        public ExclusiveNativeBuffer mRollMapDefectImageBuffer { get; }
        public ExclusiveNativeBuffer mRollMapDefectReferenceBuffer { get; }
        public RewinderImageBuffer mRewinderBuffers { get; private set; }

        public void CreateRewinderImageBuffers()
        {
            if (mRewinderBuffers == null)
                mRewinderBuffers = new RewinderImageBuffer();
        }

        /// <summary>
        /// Traversing camera: the reference image sequence, the images in a ring with a lock
        /// each, its reference image and the master stripe with the sync LEDs on and off.
        /// </summary>
        public ExclusiveNativeBuffer mReferenceImageSequence { get; }
        public ExclusiveNativeBuffer[] TraversingCameraImages { get; } = new ExclusiveNativeBuffer[0];
        public ReaderWriterLockSlim[] TraversingCameraImageReaderWriterLockSlims { get; } = new ReaderWriterLockSlim[0];
        public ExclusiveNativeBuffer TraversingCameraReferenceImage { get; }

        /// <summary>
        /// Held while the traversing camera's reference image is written or read.
        /// </summary>
        public object TraversingCameraReferenceImageLock { get; } = new object();
        public ExclusiveNativeBuffer TraversingCameraMasterStripeSyncLedsOnImage { get; }
        public ExclusiveNativeBuffer TraversingCameraMasterStripeSyncLedsOffImage { get; }

        public void Dispose()
        {
            var buffers = new[] { StripedBitmapRingBuffer, mReference, mReferenceClone, mDefectResultZoom, FeatureMapByte, mSnapshot, mRollMapDefectMaskBuffer,
                mRollMapDefectImageBuffer, mRollMapDefectReferenceBuffer, mReferenceImageSequence, TraversingCameraReferenceImage,
                TraversingCameraMasterStripeSyncLedsOnImage, TraversingCameraMasterStripeSyncLedsOffImage }
                .Concat(m_InspectionZones).Concat(TraversingCameraImages).Concat(WhiteBalanceBuffer).Concat(WhiteBalanceShadowBuffer);
            foreach (IDisposable buffer in buffers.Cast<IDisposable>().Concat(m_MinRefGrRGB).Concat(m_MaxRefGrRGB)
                .Concat(new IDisposable[] { mDefectResult, mMinRefGrRGBTmp, mMaxRefGrRGBTmp }))
                buffer?.Dispose();
            foreach (ReaderWriterLockSlim l in TraversingCameraImageReaderWriterLockSlims)
                l.Dispose();
        }
    }
}
