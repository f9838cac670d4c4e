// placeholder: no npm package ships ckeditor/plugins/wsc/dialogs/wsc_ie.js
