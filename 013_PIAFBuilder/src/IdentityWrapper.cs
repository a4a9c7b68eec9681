using System;
using System.Text;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.UI;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using PIAFBuilder.Properties;

namespace PIAFBuilder
{
    /// <summary>
    /// Wrapper for AFIdentity class. It provides methods that display preferred names for the identities that have been wrapped.
    /// </summary>
    internal class IdentityWrapper
    {
        #region Private Members

        private AFIdentity baseIdentity;
        private AFIdentity derivedIdentity;
        private Type typeQualifier = typeof(AFObject);

        #endregion

        /// <summary>
        /// Constructor for the IdentityWrapper.
        /// </summary>
        /// <param name="identity">Identity that is being wrapped.</param>
        /// <param name="typeQual">Additional type qualifier for the wrapped identity.</param>
        internal IdentityWrapper(AFIdentity identity, Type typeQual)
        {
            baseIdentity = identity;
            if (baseIdentity == AFIdentity.ElementTemplate)
            {
                derivedIdentity = AFHelper.GetTemplateTypeIdentity(typeQual);
            }
            else
            {
                derivedIdentity = baseIdentity;
            }
            typeQualifier = typeQual;
        }

        /// <summary>
        /// Base AFIdentity being wrapped.
        /// </summary>
        public AFIdentity BaseIdentity
        {
            get { return baseIdentity; }
        }

        /// <summary>
        /// Transformed identity value that takes into account the qualifying type.
        /// </summary>
        public AFIdentity Identity
        {
            get { return derivedIdentity; }
        }

        /// <summary>
        /// Type of the object that is referenced by the identity.
        /// </summary>
        public Type TypeQualifier
        {
            get { return typeQualifier; }
        }


        /// <summary>
        /// Override for the ToString() method.
        /// This method returns the 'preferred' name of the wrapped identity.
        /// </summary>
        /// <returns>String representation of the identity.</returns>
        public override string ToString()
        {
            string retVal = null;

            if (!Enum.IsDefined(typeof(AFIdentity), derivedIdentity))
            {
                //the derived identity is not in the enumerated AFIdentity, so need to check if the 
                //the base identity is actually a ClassTemplate identity and we were not able to map it,
                //or it's an unknown identity
                if (baseIdentity == AFIdentity.ElementTemplate)
                {
                    if (typeQualifier == typeof(AFCase))
                    {
                        retVal = NonTranslatable.IDENTITY_CaseTemplate;
                    }
                    else if (typeQualifier == typeof(AFEventFrame))
                    {
                        retVal = NonTranslatable.IDENTITY_EventFrameTemplate;
                    }
                    else if (typeQualifier == typeof(AFModel))
                    {
                        retVal = NonTranslatable.IDENTITY_ModelTemplate;
                    }
                    else if (typeQualifier == typeof(AFTransfer))
                    {
                        retVal = NonTranslatable.IDENTITY_TransferTemplate;
                    }
                    else
                    {
                        retVal = NonTranslatable.IDENTITY_UnknownTemplate;
                    }
                }
                else
                {
                    retVal = AFIdentity.None.ToString();
                }
            }
            else
            {
                retVal = derivedIdentity.ToString();
            }

            StringBuilder strBld = new StringBuilder(retVal);
            strBld.Replace(NonTranslatable.TEXT_Space, "");
            return strBld.ToString();
        }
    }
}
