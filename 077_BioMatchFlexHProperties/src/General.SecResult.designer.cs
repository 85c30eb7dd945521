namespace BioMatchFlexH.Properties
{
    [global::System.Diagnostics.DebuggerNonUserCode()]
    [global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager tmp = new global::System.Resources.ResourceManager("BioMatchFlexH.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = tmp;
                }

                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string GetString01()
        {
            return ResourceManager.GetString(c.l("RgBJAE4ARwBFAFIAXwBDAE8ATgBEAEkAVABJAE8ATgBfAEIAQQBEAF8ARgBJAE4ARwBFAFIA"), resourceCulture);
        }
        
        internal static string GetString02()
        {
            return ResourceManager.GetString(c.l(""), resourceCulture);
        }
        
        internal static string GetString03()
        {
            return ResourceManager.GetString(c.l(""), resourceCulture);
        }

        internal static string GetString04()
        {
            return ResourceManager.GetString(c.l("RgBJAE4ARwBFAFIAXwBDAE8ATgBEAEkAVABJAE8ATgBfAFQATwBPAF8AUwBNAEEATABMAA=="), resourceCulture);
        }
        
        internal static string GetString05()
        {
            return ResourceManager.GetString(c.l(""), resourceCulture);
        }

        internal static string GetString06()
        {
            return ResourceManager.GetString(c.l(""), resourceCulture);
        }

        internal static string GetString07()
        {
            return ResourceManager.GetString(c.l("RgBJAE4ARwBFAFIAXwBMAEUARgBUAF8ASQBOAEQARQBYAF8AUwBUAFIASQBOAEcA"), resourceCulture);
        }

        internal static string GetString08()
        {
            return ResourceManager.GetString(c.l("RgBJAE4ARwBFAFIAXwBMAEUARgBUAF8ATABJAFQAVABMAEUAXwBTAFQAUgBJAE4ARwA="), resourceCulture);
        }

        internal static string GetString09()
        {
            return ResourceManager.GetString(c.l("RgBJAE4ARwBFAFIAXwBMAEUARgBUAF8ATQBJAEQARABMAEUAXwBTAFQAUgBJAE4ARwA="), resourceCulture);
        }

        internal static string GetString10()
        {
            return ResourceManager.GetString(c.l("RgBJAE4ARwBFAFIAXwBMAEUARgBUAF8AUgBJAE4ARwBfAFMAVABSAEkATgBHAA=="), resourceCulture);
        }

        internal static string GetString11()
        {
            return ResourceManager.GetString(c.l("RgBJAE4ARwBFAFIAXwBMAEUARgBUAF8AVABIAFUATQBCAF8AUwBUAFIASQBOAEcA"), resourceCulture);
        }

        internal static string GetString12()
        {
            return ResourceManager.GetString(c.l("RgBJAE4ARwBFAFIAXwBQAFIARQBTAEUATgBUAF8ARgBBAEwAUwBFAA=="), resourceCulture);
        }

        internal static string GetString13()
        {
            return ResourceManager.GetString(c.l("RgBJAE4ARwBFAFIAXwBQAFIARQBTAEUATgBUAF8AVABSAFUARQA="), resourceCulture);
        }
        
        internal static string GetString14()
        {
            return ResourceManager.GetString(c.l(""), resourceCulture);
        }

        internal static string GetString15()
        {
            return ResourceManager.GetString(c.l("RgBJAE4ARwBFAFIAXwBSAEkARwBIAFQAXwBMAEkAVABUAEwARQBfAFMAVABSAEkATgBHAA=="), resourceCulture);
        }

        internal static string GetString16()
        {
            return ResourceManager.GetString(c.l("RgBJAE4ARwBFAFIAXwBSAEkARwBIAFQAXwBNAEkARABEAEwARQBfAFMAVABSAEkATgBHAA=="), resourceCulture);
        }

        internal static string GetString17()
        {
            return ResourceManager.GetString(c.l("RgBJAE4ARwBFAFIAXwBSAEkARwBIAFQAXwBSAEkATgBHAF8AUwBUAFIASQBOAEcA"), resourceCulture);
        }

        internal static string GetString18()
        {
            return ResourceManager.GetString(c.l("RgBJAE4ARwBFAFIAXwBSAEkARwBIAFQAXwBUAEgAVQBNAEIAXwBTAFQAUgBJAE4ARwA="), resourceCulture);
        }

        internal static string GetString19()
        {
            return ResourceManager.GetString(c.l("RgBJAE4ARwBFAFIAXwBVAE4ASwBOAE8AVwBOAF8AUwBUAFIASQBOAEcA"), resourceCulture);
        }

        internal static string GetString20()
        {
            return ResourceManager.GetString(c.l("UABCAEUAUgBSAF8ARQBCAEkAUgBfAFMAVABSAEkATgBHAA=="), resourceCulture);
        }

        internal static string GetString21()
        {
            return ResourceManager.GetString(c.l("UABCAEUAUgBSAF8ARQBCAFUARgBGAEUAUgBfAFMAVABSAEkATgBHAA=="), resourceCulture);
        }

        internal static string GetString22()
        {
            return ResourceManager.GetString(c.l("UABCAEUAUgBSAF8ARQBCAFUAUwBZAF8AUwBUAFIASQBOAEcA"), resourceCulture);
        }

        internal static string GetString23()
        {
            return ResourceManager.GetString(c.l("UABCAEUAUgBSAF8ARQBDAEEATgBDAEUATABfAFMAVABSAEkATgBHAA=="), resourceCulture);
        }

        internal static string GetString24()
        {
            return ResourceManager.GetString(c.l("UABCAEUAUgBSAF8ARQBEAEEAVABBAF8AUwBUAFIASQBOAEcA"), resourceCulture);
        }

        internal static string GetString25()
        {
            return ResourceManager.GetString(c.l("UABCAEUAUgBSAF8ARQBGAEEAVABBAEwAXwBTAFQAUgBJAE4ARwA="), resourceCulture);
        }

        internal static string GetString26()
        {
            return ResourceManager.GetString(c.l("UABCAEUAUgBSAF8ARQBJAE4ASQBUAF8AUwBUAFIASQBOAEcA"), resourceCulture);
        }

        internal static string GetString27()
        {
            return ResourceManager.GetString(c.l("UABCAEUAUgBSAF8ARQBNAEUATQBPAFIAWQBfAFMAVABSAEkATgBHAA=="), resourceCulture);
        }

        internal static string GetString28()
        {
            return ResourceManager.GetString(c.l("UABCAEUAUgBSAF8ARQBPAEsAXwBTAFQAUgBJAE4ARwA="), resourceCulture);
        }

        internal static string GetString29()
        {
            return ResourceManager.GetString(c.l("UABCAEUAUgBSAF8ARQBQAEEAUgBBAE0ARQBUAEUAUgBfAFMAVABSAEkATgBHAA=="), resourceCulture);
        }

        internal static string GetString30()
        {
            return ResourceManager.GetString(c.l("UABCAEUAUgBSAF8ARQBRAFUAQQBMAEkAVABZAF8AUwBUAFIASQBOAEcA"), resourceCulture);
        }

        internal static string GetString31()
        {
            return ResourceManager.GetString(c.l("UABCAEUAUgBSAF8ARQBSAEUAQQBEAEUAUgBfAFMAVABSAEkATgBHAA=="), resourceCulture);
        }

        internal static string GetString32()
        {
            return ResourceManager.GetString(c.l("UABCAEUAUgBSAF8ARQBTAEMAQQBSAEQAXwBTAFQAUgBJAE4ARwA="), resourceCulture);
        }

        internal static string GetString33()
        {
            return ResourceManager.GetString(c.l("UABCAEUAUgBSAF8ARQBTAFUAUABQAE8AUgBUAF8AUwBUAFIASQBOAEcA"), resourceCulture);
        }

        internal static string GetString34()
        {
            return ResourceManager.GetString(c.l("UABCAEUAUgBSAF8ARQBUAEkATQBFAE8AVQBUAF8AUwBUAFIASQBOAEcA"), resourceCulture);
        }

        internal static string GetString35()
        {
            return ResourceManager.GetString(c.l("UABCAEUAUgBSAF8ARQBUAFIASQBBAEwAXwBTAFQAUgBJAE4ARwA="), resourceCulture);
        }

        internal static string GetString36()
        {
            return ResourceManager.GetString(c.l("UABCAEUAUgBSAF8ARQBVAE4ASwBOAE8AVwBOAF8AUwBUAFIASQBOAEcA"), resourceCulture);
        }

        internal static string GetString37()
        {
            return ResourceManager.GetString(c.l("UgBFAEEARABFAFIAXwBUAFkAUABFAF8ASQBEAF8AQQBVAFQASABFAE4AVABFAEMAXwBTAFcASQBQAEUAXwBTAFQAUgBJAE4ARwA="), resourceCulture);
        }

        internal static string GetString38()
        {
            return ResourceManager.GetString(c.l("UgBFAEEARABFAFIAXwBUAFkAUABFAF8ASQBEAF8AQgBSAE8AQQBEAEMATwBNAF8AUwBUAFIASQBOAEcA"), resourceCulture);
        }

        internal static string GetString39()
        {
            return ResourceManager.GetString(c.l("UgBFAEEARABFAFIAXwBUAFkAUABFAF8ASQBEAF8AQwBNADMAMAAwAEwAQwBfAFMAVABSAEkATgBHAA=="), resourceCulture);
        }

        internal static string GetString40()
        {
            return ResourceManager.GetString(c.l("UgBFAEEARABFAFIAXwBUAFkAUABFAF8ASQBEAF8AUABCADIAMAAwAE0AQwBfAFMAVABSAEkATgBHAA=="), resourceCulture);
        }

        internal static string GetString41()
        {
            return ResourceManager.GetString(c.l("UgBFAEEARABFAFIAXwBUAFkAUABFAF8ASQBEAF8AUABCADIANQAwAE0AQwBfAFMAVABSAEkATgBHAA=="), resourceCulture);
        }

        internal static string GetString42()
        {
            return ResourceManager.GetString(c.l("UgBFAEEARABFAFIAXwBUAFkAUABFAF8ASQBEAF8AVQBQAEUASwBfAEYATABBAFQAQgBFAEQAXwBTAFQAUgBJAE4ARwA="), resourceCulture);
        }

        internal static string GetString43()
        {
            return ResourceManager.GetString(c.l("UgBFAEEARABFAFIAXwBUAFkAUABFAF8ASQBEAF8AVQBQAEUASwBfAFMAVwBJAFAARQBfAFMAVABSAEkATgBHAA=="), resourceCulture);
        }

        internal static string GetString44()
        {
            return ResourceManager.GetString(c.l("UgBFAEEARABFAFIAXwBWAEUATgBEAE8AUgBfAEEAVQBUAEgARQBOAFQARQBDAF8AUwBUAFIASQBOAEcA"), resourceCulture);
        }

        internal static string GetString45()
        {
            return ResourceManager.GetString(c.l("UgBFAEEARABFAFIAXwBWAEUATgBEAE8AUgBfAEIAUgBPAEEARABDAE8ATQBfAFMAVABSAEkATgBHAA=="), resourceCulture);
        }

        internal static string GetString46()
        {
            return ResourceManager.GetString(c.l("UgBFAEEARABFAFIAXwBWAEUATgBEAE8AUgBfAEMAUgBPAFMAUwBNAEEAVABDAEgAXwBTAFQAUgBJAE4ARwA="), resourceCulture);
        }

        internal static string GetString47()
        {
            return ResourceManager.GetString(c.l("UgBFAEEARABFAFIAXwBWAEUATgBEAE8AUgBfAFAAQgBfAFMAVABSAEkATgBHAA=="), resourceCulture);
        }

        internal static string GetString48()
        {
            return ResourceManager.GetString(c.l("UgBFAEEARABFAFIAXwBWAEUATgBEAE8AUgBfAFUAUABFAEsAXwBTAFQAUgBJAE4ARwA="), resourceCulture);
        }

        internal static string GetString49()
        {
            return ResourceManager.GetString(c.l("UwBFAE4AUwBPAFIAXwBBAEUAUwAyADUAMAAxAF8AUwBUAFIASQBOAEcA"), resourceCulture);
        }

        internal static string GetString50()
        {
            return ResourceManager.GetString(c.l("UwBFAE4AUwBPAFIAXwBVAE4ASwBOAE8AVwBOAF8AUwBUAFIASQBOAEcA"), resourceCulture);
        }

        internal static string GetString51()
        {
            return ResourceManager.GetString(c.l("UwBFAE4AUwBPAFIAXwBVAFAARQBLAF8AVABDAFMAMQBfAFMAVABSAEkATgBHAA=="), resourceCulture);
        }

        internal static string GetString52()
        {
            return ResourceManager.GetString(c.l("UwBFAE4AUwBPAFIAXwBVAFAARQBLAF8AVABDAFMAMgBfAFMAVABSAEkATgBHAA=="), resourceCulture);
        }

        internal static string GetString53()
        {
            return ResourceManager.GetString(c.l("UwBFAE4AUwBPAFIAXwBVAFAARQBLAF8AVABDAFMAMwBfAFMAVABSAEkATgBHAA=="), resourceCulture);
        }
    }
}
