namespace LIFEcad.Properties {
    /// <summary>
    ///   Klasa zasobu wymagająca określenia typu itp. (taka jak klasa ciągu silnie typowanego).
    ///   Wygenerowano autom. poprzez klasę StronglyTypedResourceBuilder za pomocą narzędzia takiego, jak ResGen lub Visual Studio.
    ///   Aby dodać lub usunąć składową, należy edytować plik .ResX, a następnie ponownie uruchomić narzędzie ResGen z opcją /str lub ponownie utworzyć projekt w programie Visual Studio.
    /// </summary>
    // Ta klasa została wygenerowana automatycznie za pomocą klasy StronglyTypedResourceBuilder firmy narzędzia, takiego jak ResGen lub Visual Studio.
    // Aby dodać lub usunąć składową, edytuj plik ResX i uruchom ponownie narzędzie ResGen z opcją /str lub ponownie utwórz projekt VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Zwraca buforowane wystąpienie klasy ResourceManager używane przez tę klasę.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LIFEcad.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Przesłania właściwość CurrentUICulture bieżącego wątku dla wszystkich
        ///   przypadków przeszukiwania zasobów za pomocą tej silnie typowanej klasy zasobów.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static System.Drawing.Bitmap _1 {
            get {
                object obj = ResourceManager.GetObject("_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap _2 {
            get {
                object obj = ResourceManager.GetObject("_2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap aratura_2 {
            get {
                object obj = ResourceManager.GetObject("aratura-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap armatura_1 {
            get {
                object obj = ResourceManager.GetObject("armatura-1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap button_nowy_1 {
            get {
                object obj = ResourceManager.GetObject("button-nowy-1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap button_nowy_2 {
            get {
                object obj = ResourceManager.GetObject("button-nowy-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap button_otworz_1 {
            get {
                object obj = ResourceManager.GetObject("button-otworz-1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap button_otworz_2 {
            get {
                object obj = ResourceManager.GetObject("button-otworz-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap daneprojektu_1 {
            get {
                object obj = ResourceManager.GetObject("daneprojektu-1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap daneprojektu_2 {
            get {
                object obj = ResourceManager.GetObject("daneprojektu-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap dobierzsrednice_1 {
            get {
                object obj = ResourceManager.GetObject("dobierzsrednice-1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap dobierzsrednice_2 {
            get {
                object obj = ResourceManager.GetObject("dobierzsrednice-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap intro {
            get {
                object obj = ResourceManager.GetObject("intro", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap LC_belka {
            get {
                object obj = ResourceManager.GetObject("LC_belka", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap LC_belka1 {
            get {
                object obj = ResourceManager.GetObject("LC_belka1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap lc_button_big_armatura_1 {
            get {
                object obj = ResourceManager.GetObject("lc-button-big-armatura-1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap lc_button_big_armatura_2 {
            get {
                object obj = ResourceManager.GetObject("lc-button-big-armatura-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap lc_button_big_daneprojektu_1 {
            get {
                object obj = ResourceManager.GetObject("lc-button-big-daneprojektu-1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap lc_button_big_daneprojektu_2 {
            get {
                object obj = ResourceManager.GetObject("lc-button-big-daneprojektu-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap lc_button_big_dobierz_srednice_1 {
            get {
                object obj = ResourceManager.GetObject("lc-button-big-dobierz-srednice-1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap lc_button_big_dobierz_srednice_2 {
            get {
                object obj = ResourceManager.GetObject("lc-button-big-dobierz-srednice-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap lc_button_big_info_1 {
            get {
                object obj = ResourceManager.GetObject("lc-button-big-info-1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap lc_button_big_info_2 {
            get {
                object obj = ResourceManager.GetObject("lc-button-big-info-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap lc_button_big_obliczenia_1 {
            get {
                object obj = ResourceManager.GetObject("lc-button-big-obliczenia-1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap lc_button_big_obliczenia_2 {
            get {
                object obj = ResourceManager.GetObject("lc-button-big-obliczenia-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap lc_button_big_opis_rurociagu {
            get {
                object obj = ResourceManager.GetObject("lc-button-big-opis-rurociagu", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap lc_button_big_opis_rurociagu_2 {
            get {
                object obj = ResourceManager.GetObject("lc-button-big-opis-rurociagu-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap lc_button_big_polacztryskacz_1 {
            get {
                object obj = ResourceManager.GetObject("lc-button-big-polacztryskacz-1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap lc_button_big_polacztryskacz_2 {
            get {
                object obj = ResourceManager.GetObject("lc-button-big-polacztryskacz-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap lc_button_big_rysuj_kolektor {
            get {
                object obj = ResourceManager.GetObject("lc-button-big-rysuj-kolektor", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap lc_button_big_rysuj_kolektor_2 {
            get {
                object obj = ResourceManager.GetObject("lc-button-big-rysuj-kolektor-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap lc_button_big_rysuj_pion_1 {
            get {
                object obj = ResourceManager.GetObject("lc-button-big-rysuj-pion-1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap lc_button_big_rysuj_pion_2 {
            get {
                object obj = ResourceManager.GetObject("lc-button-big-rysuj-pion-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap lc_button_big_rysujprzewody_1 {
            get {
                object obj = ResourceManager.GetObject("lc-button-big-rysujprzewody-1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap lc_button_big_rysujprzewody_2 {
            get {
                object obj = ResourceManager.GetObject("lc-button-big-rysujprzewody-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap lc_button_big_temperatura_1 {
            get {
                object obj = ResourceManager.GetObject("lc-button-big-temperatura-1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap lc_button_big_temperatura_2 {
            get {
                object obj = ResourceManager.GetObject("lc-button-big-temperatura-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap lc_button_big_uskok_rurociagu_1 {
            get {
                object obj = ResourceManager.GetObject("lc-button-big-uskok-rurociagu-1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap lc_button_big_uskok_rurociagu_2 {
            get {
                object obj = ResourceManager.GetObject("lc-button-big-uskok-rurociagu-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap lc_button_big_wspolczynnik_1 {
            get {
                object obj = ResourceManager.GetObject("lc-button-big-wspolczynnik-1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap lc_button_big_wspolczynnik_2 {
            get {
                object obj = ResourceManager.GetObject("lc-button-big-wspolczynnik-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap lc_button_big_wstaw_tryskacz_1 {
            get {
                object obj = ResourceManager.GetObject("lc-button-big-wstaw-tryskacz-1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap lc_button_big_wstaw_tryskacz_2 {
            get {
                object obj = ResourceManager.GetObject("lc-button-big-wstaw-tryskacz-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap lc_button_big_zestawienie_1 {
            get {
                object obj = ResourceManager.GetObject("lc-button-big-zestawienie-1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap lc_button_big_zestawienie_2 {
            get {
                object obj = ResourceManager.GetObject("lc-button-big-zestawienie-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap lc_logo {
            get {
                object obj = ResourceManager.GetObject("lc-logo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap MAX1 {
            get {
                object obj = ResourceManager.GetObject("MAX1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MAX2 {
            get {
                object obj = ResourceManager.GetObject("MAX2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MIN1 {
            get {
                object obj = ResourceManager.GetObject("MIN1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MIN2 {
            get {
                object obj = ResourceManager.GetObject("MIN2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap obliczenia_1 {
            get {
                object obj = ResourceManager.GetObject("obliczenia-1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap obliczenia_2 {
            get {
                object obj = ResourceManager.GetObject("obliczenia-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap opisrurociagu_1 {
            get {
                object obj = ResourceManager.GetObject("opisrurociagu-1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap opisrurociagu_2 {
            get {
                object obj = ResourceManager.GetObject("opisrurociagu-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap polacztryczkacz_2 {
            get {
                object obj = ResourceManager.GetObject("polacztryczkacz-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap polacztryskacz_1 {
            get {
                object obj = ResourceManager.GetObject("polacztryskacz-1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap rysujkolektor_1 {
            get {
                object obj = ResourceManager.GetObject("rysujkolektor-1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap rysujkolektor_2 {
            get {
                object obj = ResourceManager.GetObject("rysujkolektor-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap rysujpion_1 {
            get {
                object obj = ResourceManager.GetObject("rysujpion-1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap rysujpion_2 {
            get {
                object obj = ResourceManager.GetObject("rysujpion-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap rysujprzewody_1 {
            get {
                object obj = ResourceManager.GetObject("rysujprzewody-1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap rysujprzewody_2 {
            get {
                object obj = ResourceManager.GetObject("rysujprzewody-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap temperatura_1 {
            get {
                object obj = ResourceManager.GetObject("temperatura-1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap temperatura_2 {
            get {
                object obj = ResourceManager.GetObject("temperatura-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TRYSKACZE_FINAL_APLIKACJA_01 {
            get {
                object obj = ResourceManager.GetObject("TRYSKACZE-FINAL-APLIKACJA-01", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TRYSKACZE_FINAL_APLIKACJA_02 {
            get {
                object obj = ResourceManager.GetObject("TRYSKACZE-FINAL-APLIKACJA-02", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TRYSKACZE_FINAL_APLIKACJA_03 {
            get {
                object obj = ResourceManager.GetObject("TRYSKACZE-FINAL-APLIKACJA-03", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TRYSKACZE_FINAL_APLIKACJA_04 {
            get {
                object obj = ResourceManager.GetObject("TRYSKACZE-FINAL-APLIKACJA-04", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap uskokrurociagu_1 {
            get {
                object obj = ResourceManager.GetObject("uskokrurociagu-1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap uskokrurociagu_2 {
            get {
                object obj = ResourceManager.GetObject("uskokrurociagu-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap wspolczynnik_1 {
            get {
                object obj = ResourceManager.GetObject("wspolczynnik-1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap wspolczynnik_2 {
            get {
                object obj = ResourceManager.GetObject("wspolczynnik-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap wstawtryskacz_1 {
            get {
                object obj = ResourceManager.GetObject("wstawtryskacz-1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap wstawtryskacz_2 {
            get {
                object obj = ResourceManager.GetObject("wstawtryskacz-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap X1 {
            get {
                object obj = ResourceManager.GetObject("X1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap X2 {
            get {
                object obj = ResourceManager.GetObject("X2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap zestawienie_1 {
            get {
                object obj = ResourceManager.GetObject("zestawienie-1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap zestawienie_2 {
            get {
                object obj = ResourceManager.GetObject("zestawienie-2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
