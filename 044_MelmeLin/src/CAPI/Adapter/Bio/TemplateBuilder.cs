/*
 * Builds enroll and match templates from either a captured BioIdentifier or raw bitmap bytes. Each
 * method checks its arguments and then unwraps the adapter's own BioIdentifier or FingerInfo to
 * reach the native image and finger data, or builds a native image from the bitmap through
 * FingerImageFactory. It then asks that image for the template and wraps the result in the adapter
 * type. FingerHolder passes the chosen EFinger to the native API as an integer, and
 * GetInternalFarLevel translates the false-accept level.
 */
using System;
using Aladdin.CAPI;
using MelmeLin.Common.Bio;
using SYRERIX.Common;

namespace MelmeLin.CAPI.Adapter.Bio
{
    /// <summary>
    /// A minimal IFinger that stores the EFinger's underlying integer and returns it unchanged from
    /// FingerIndex, letting enrollment name a finger without native finger data.
    /// </summary>
    internal class FingerHolder : IFinger
    {
        private int _fingerIdx;
        public FingerHolder(EFinger fingerIndex)
        {
            _fingerIdx = (int)fingerIndex;
        }
        #region IFinger Members

        int IFinger.FingerIndex()
        {
            return _fingerIdx;
        }

        #endregion
    }
    internal class TemplateBuilder : ITemplateBuilder
    {
        /// <summary>
        /// Maps each of the five FarLevel members to the native member of the same name; any other
        /// value, such as an undefined integer cast to FarLevel, throws InvalidCastException.
        /// </summary>
        private enumFarLevel GetInternalFarLevel(FarLevel farLevel)
        {
            switch (farLevel)
            {
                case FarLevel.Far1000000:
                    return enumFarLevel.Far1000000;
                case FarLevel.Far100000:
                    return enumFarLevel.Far100000;
                case FarLevel.Far10000:
                    return enumFarLevel.Far10000;
                case FarLevel.Far1000:
                    return enumFarLevel.Far1000;
                case FarLevel.Far100:
                    return enumFarLevel.Far100;
                default:
                    throw new InvalidCastException("Invalid FarLevel value");
            }
        }

        public IMatchTemplate BuildMatchTemplate(IBioIdentifier bioIdentifier, IFingerInfo fingerInfo)
        {
            Helpers.CheckNull(bioIdentifier, "bioIdentifier");
            Helpers.CheckNull(fingerInfo, "fingerInfo");

            var identifier = bioIdentifier as BioIdentifier;
            // Only the adapter's BioIdentifier carries the native FingerImage, so other
            // IBioIdentifier implementations are rejected.
            if (!(bioIdentifier is BioIdentifier))
                throw new InvalidCastException("Invalid BioIdentifier");

            var fingInfo = fingerInfo as FingerInfo;
            if (fingInfo == null)
                throw new InvalidCastException("Invalid FingerInfo");

            return new MatchTemplate( identifier.FingerImage.CreateMatchTemplate(fingInfo.FingerData) );
        }

        public IMatchTemplate BuildMatchTemplate(byte[] bitmap, IFingerInfo fingerInfo)
        {
            Helpers.CheckNull(bitmap, "bitmap");
            Helpers.CheckNull(fingerInfo, "fingerInfo");

            var fingInfo = fingerInfo as FingerInfo;
            if (fingInfo == null)
                throw new InvalidCastException("Invalid FingerInfo");

            var img = Aladdin.CAPI.Biometric.Obmelor.FingerImageFactory.Create(bitmap);
            return new MatchTemplate( img.CreateMatchTemplate(fingInfo.FingerData) );
        }

        public IEnrollTemplate BuildEnrollTemplate(IBioIdentifier bioIdentifier, EFinger fingerIndex, FarLevel farLevel)
        {
            Helpers.CheckNull(bioIdentifier, "bioIdentifier");

            var identifier = bioIdentifier as BioIdentifier;
            if( identifier == null )
                throw new InvalidCastException("Invalid BioIdentifier");

            IFinger finger = new FingerHolder(fingerIndex);
            var internalFarLevel = GetInternalFarLevel(farLevel);

            // The stored original bitmap is taken back from the captured image, whereas the bitmap
            // overload keeps the caller's array itself.
            return new EnrollTemplate( identifier.FingerImage.CreateEnrollTemplate( finger, internalFarLevel ), identifier.FingerImage.GetBitmap() ); 
        }

        public IEnrollTemplate BuildEnrollTemplate(byte[] bitmap, EFinger fingerIndex, FarLevel farLevel)
        {
            Helpers.CheckNull(bitmap, "bitmap");

            IFinger finger = new FingerHolder(fingerIndex);
            var internalFarLevel = GetInternalFarLevel(farLevel);
            var img = Aladdin.CAPI.Biometric.Obmelor.FingerImageFactory.Create(bitmap);
            return new EnrollTemplate( img.CreateEnrollTemplate(finger, internalFarLevel), bitmap);
        }
    } // class TemplateBuilder
}
