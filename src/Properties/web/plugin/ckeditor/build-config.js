// placeholder: no npm package ships ckeditor/build-config.js
