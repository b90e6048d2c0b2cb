/*
 * Names used as keys in MenuStateCollection. Each constant's value equals its own field name, and
 * the names are grouped by menu prefix: Rec, Doc, Edt, Row, EMail and Img, where the bare prefix
 * entry names the menu itself. Since entries are matched only by string, using these fields
 * instead of literals keeps every view model and the host on the same names.
 */
namespace SOLRELIO.GalreVik.Extensions.ExtViews
{
    public static class MenuName
    {
        // Menu Rec
        public static readonly string Rec                  = "Rec";
        /// <summary>
        /// The base CRUD view model always sets Rec, RecNew, RecFind, RecOpenNext, RecOpenPrevious,
        /// RecDup, RecSave and RecDelete; any other Rec entry only gets a state when a subclass
        /// sets it in UpdateMenuStates.
        /// </summary>
        public static readonly string RecNew               = "RecNew";
        public static readonly string RecDup               = "RecDup";
        public static readonly string RecOpen              = "RecOpen";
        public static readonly string RecOpenPrevious      = "RecOpenPrevious";
        public static readonly string RecOpenNext          = "RecOpenNext";
        public static readonly string RecFind              = "RecFind";
        /// <summary>
        /// RecClose and RecOpen are not set by the CRUD base, so they appear in its menu states
        /// only when a subclass adds them.
        /// </summary>
        public static readonly string RecClose             = "RecClose";
        public static readonly string RecSave              = "RecSave";
        public static readonly string RecPayDoc            = "RecPayDoc";
        public static readonly string RecCreateSuite       = "RecCreateSuite";
        public static readonly string RecRetroCreateOfc    = "RecRetroCreateOfc";
        public static readonly string RecRetroCreateCoc    = "RecRetroCreateCoc";
        public static readonly string RecCreateDpf         = "RecCreateDpf";
        public static readonly string RecCommander         = "RecCommander";
        public static readonly string RecDelete            = "RecDelete";
        public static readonly string RecInsertNum         = "RecInsertNum";
        public static readonly string RecRenum             = "RecRenum";
        public static readonly string RecView              = "RecView";
        public static readonly string RecPrint             = "RecPrint";
        public static readonly string RecPrintPickingList  = "RecPrintPickingList";
        public static readonly string RecEMail             = "RecEMail";
        public static readonly string RecSendEdi           = "RecSendEdi";
        public static readonly string RecExporter          = "RecExporter";
        public static readonly string RecMailMerge         = "RecMailMerge";
        public static readonly string RecCopyEmails        = "RecCopyEmails";
        public static readonly string RecImages            = "RecImages";
        public static readonly string RecPiecesJointes     = "RecPiecesJointes";
        public static readonly string RecProp              = "RecProp";
        public static readonly string RecUtilisation       = "RecUtilisation";
        public static readonly string RecAudite            = "RecAudite";
        public static readonly string RecAffDetailPaie     = "RecAffDetailPaie";
        public static readonly string RecAffInfoStock    	 = "RecAffInfoStock";
        public static readonly string RecAffInfoTaxes    	 = "RecAffInfoTaxes";
        public static readonly string RecAffDetailTva      = "RecAffDetailTva";
        public static readonly string RecAffDetailCpt      = "RecAffDetailCpt";

        // Menu Doc
        public static readonly string Doc                  = "Doc";
        /// <summary>
        /// No Doc entry is set by the base classes; a view model that uses this menu sets these in
        /// UpdateMenuStates.
        /// </summary>
        public static readonly string DocNew               = "DocNew";
        public static readonly string DocOpen              = "DocOpen";
        public static readonly string DocDelete            = "DocDelete";
        public static readonly string DocView              = "DocView";
        public static readonly string DocPrint             = "DocPrint";
        public static readonly string DocEMail             = "DocEMail";
        public static readonly string DocExporter          = "DocExporter";
        public static readonly string DocProp              = "DocProp";
        public static readonly string DocPiecesJointes     = "DocPiecesJointes";
        public static readonly string DocAudite            = "DocAudite";

        // Menu Edit
        public static readonly string Edt                  = "Edt";
        /// <summary>
        /// The CRUD base enables EdtUndo exactly when the record has unsaved changes; EdtRedo and
        /// EdtInsertText are left to subclasses.
        /// </summary>
        public static readonly string EdtUndo              = "EdtUndo";
        public static readonly string EdtRedo              = "EdtRedo";
        public static readonly string EdtInsertText        = "EdtInsertText";

        // Menu Document
        public static readonly string Row                  = "Row";
        /// <summary>
        /// Row entries sit under the "Row" menu key even though the group is labelled Document;
        /// subclasses set them when their view has rows.
        /// </summary>
        public static readonly string RowInsRow            = "RowInsRow";
        public static readonly string RowDelRows           = "RowDelRows";
        public static readonly string RowSortRows          = "RowSortRows";
        public static readonly string RowGroupRows         = "RowGroupRows";
        public static readonly string RowSplitRow          = "RowSplitRow";
        public static readonly string RowBoldRows          = "RowBoldRows";
        public static readonly string RowItalicRows        = "RowItalicRows";
        public static readonly string RowUnderlineRows     = "RowUnderlineRows";
        public static readonly string RowMaskRows          = "RowMaskRows";
        public static readonly string RowSubTotRows        = "RowSubTotRows";
        public static readonly string RowImportRows        = "RowImportRows";
        public static readonly string RowModRow            = "RowModRow";
        public static readonly string RowOuvDocOrg         = "RowOuvDocOrg";
        public static readonly string RowOuvDocCde         = "RowOuvDocCde";
        public static readonly string RowOuvDocsSuite      = "RowOuvDocsSuite";
        public static readonly string RowAutresPrix        = "RowAutresPrix";
        public static readonly string RowArtAssoc          = "RowArtAssoc";
        public static readonly string RowArtRemplac        = "RowArtRemplac";
        public static readonly string RowArtPeser          = "RowArtPeser";
        public static readonly string RowSetFouHabituel    = "RowSetFouHabituel";
        public static readonly string RowSetPrixFouRef     = "RowSetPrixFouRef";

        // Menu eMail
        public static readonly string EMail                = "EMail";

        // Menu Image
        public static readonly string Img                  = "Img";
        /// <summary>
        /// Image menu entries, set only by view models that handle images.
        /// </summary>
        public static readonly string ImgInsert            = "ImgInsert";
        public static readonly string ImgModify            = "ImgModify";
        public static readonly string ImgSave              = "ImgSave";
        public static readonly string ImgDelete            = "ImgDelete";
        public static readonly string ImgCopy              = "ImgCopy";
        public static readonly string ImgPaste             = "ImgPaste";
        public static readonly string ImgPasteInsert       = "ImgPasteInsert";
    }
}
