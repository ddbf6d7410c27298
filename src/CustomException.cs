/*
 * Exception types that carry an error code and a description as settable properties; the
 * business-layer and data-layer subclasses only fill both from their constructors and add nothing
 * else.
 */
using System;

namespace QUADARIO.KhachHang
{
   public class CustomException : Exception
    {
        public virtual string ErrorCode { get; set; }
        public virtual string ErrorDescription { get; set; }
    }
    public class BusinessLayerException : CustomException
    {
        public BusinessLayerException(string errorCode, string errorDescription)
        {
            ErrorCode = errorCode;
            ErrorDescription = errorDescription;
        }
    }
    public class DataLayerException : CustomException
    {
        public DataLayerException(string errorCode, string errorDescription)
        {
            ErrorCode = errorCode;
            ErrorDescription = errorDescription;
        }
    }
}
