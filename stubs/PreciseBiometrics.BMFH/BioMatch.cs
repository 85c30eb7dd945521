// Stand-in for the PreciseBiometrics BioMatch Flex H library (PreciseBiometrics.BMFH), which
// can't be had here. Only the members Aladdin.CAPI.Biometric.Obmelor calls. An image holds the
// bitmap it was imported from; the matcher itself (finger status, enrolment and verification
// templates) is not there, so those calls throw and the callers take their own error paths.
using System;
using System.Drawing;
using System.IO;

namespace PreciseBiometrics.BMFH
{
    public enum BM_ReturnCode { BMFH_SUCCESS = 0 }

    public enum BM_FarLevel { BM_FAR_5, BM_FAR_50, BM_FAR_500, BM_FAR_5000, BM_FAR_50000 }

    public enum BM_ImageCondition
    {
        BM_IMAGE_CONDITION_GOOD, BM_IMAGE_CONDITION_BAD, BM_IMAGE_CONDITION_NOT_USABLE,
        BM_IMAGE_CONDITION_UNDETERMINED, BM_IMAGE_3_4_SENSORCOVER, BM_IMAGE_QUANTITY_ERROR
    }

    public enum BM_ImagePresent { BM_IMAGE_PRESENT, BM_IMAGE_PRESENT_DOUBT }

    public enum BM_StatusOption { QualityFingerIdentify }

    public class BM_Image
    {
        internal byte[] Bitmap;

        public Image ToImage() { return new Bitmap(new MemoryStream(Bitmap)); }
    }

    public class BMFH_Template
    {
        public byte[] ReferenceData { get { throw Missing(); } }
        public byte[] BiometricHeader { get { throw Missing(); } }
        public byte[] ValidationData { get { throw Missing(); } }

        public static BMFH_Template BMFH_CreateBiometricHeaderTemplate(byte[] data) { throw Missing(); }

        internal static Exception Missing()
        {
            return new NotSupportedException("The BioMatch Flex H matcher is not installed");
        }
    }

    public class BioMatch
    {
        public void ImportImageFromBitmap(byte[] bitmap, out BM_Image image)
        {
            image = new BM_Image { Bitmap = (byte[])bitmap.Clone() };
        }

        public void ExportImageToBitmap(BM_Image image, out byte[] bitmap)
        {
            bitmap = (byte[])image.Bitmap.Clone();
        }

        public void FingerStatus(BM_Image image, out int quality, out BM_ImageCondition condition,
            out BM_ImagePresent present, BM_StatusOption flags)
        {
            throw BMFH_Template.Missing();
        }

        public BM_ReturnCode CreateEnrolTemplateFromImage(BM_Image image, BM_FarLevel far, out BMFH_Template template)
        {
            throw BMFH_Template.Missing();
        }

        public BM_ReturnCode CreateVerificationTemplateFromImage(BM_Image image, BMFH_Template header, out BMFH_Template template)
        {
            throw BMFH_Template.Missing();
        }

        public void ValidateEnrolmentTemplateWithImage(BM_Image image, BMFH_Template template, out bool result)
        {
            throw BMFH_Template.Missing();
        }
    }
}
