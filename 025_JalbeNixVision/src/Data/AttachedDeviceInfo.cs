/*
 * Identifies an attached camera by serial number and product family, the pair CameraService
 * compares when matching a request.
 */
using System;

namespace JalbeNix.Vision.Data
{
    public class AttachedDeviceInfo
    {
        public AttachedDeviceInfo(string serial, string productFamily) {
            this.SerialNumber = serial;
            this.ProductFamily = productFamily;
        }

        #region Properties

        public string SerialNumber { get; private set; }
        public string ProductFamily { get; private set; }

        #endregion Properties

        /// <summary>
        /// Static String.Equals is ordinal and null-safe, so infos match only when both fields
        /// agree exactly, case included.
        /// </summary>
        public override bool Equals(object obj) {
            AttachedDeviceInfo otherObj = obj as AttachedDeviceInfo;
            if (null == otherObj) return false;

            return String.Equals (SerialNumber, otherObj.SerialNumber)
                && String.Equals (ProductFamily, otherObj.ProductFamily);
        }

        /// <summary>
        /// Hashes the serial alone; equal infos share a serial, so this stays consistent with
        /// Equals.
        /// </summary>
        public override int GetHashCode() {
            return this.SerialNumber.GetHashCode();
        }
    }
}
