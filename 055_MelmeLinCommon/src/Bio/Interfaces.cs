/*
 * Declares an image preview callback and a builder that turns an IBioIdentifier or a raw bitmap
 * byte array into match templates or enroll templates.
 */
using System.Drawing;

namespace MelmeLin.Common.Bio
{
  public delegate void ImagePreviewEvent(Image image);

  public interface ITemplateBuilder
  {
    IMatchTemplate BuildMatchTemplate(IBioIdentifier bioIdentifier, IFingerInfo fingerInfo);
    IMatchTemplate BuildMatchTemplate(byte[] bitmap, IFingerInfo fingerInfo);

    IEnrollTemplate BuildEnrollTemplate(IBioIdentifier bioIdentifier, EFinger fingerIndex, FarLevel farLevel);
    IEnrollTemplate BuildEnrollTemplate(byte[] bitmap, EFinger fingerIndex, FarLevel farLevel);
  }
}
