#extension GL_OES_EGL_image_external : require
precision mediump float;

uniform vec4 Parameters[1];
uniform samplerExternalOES Texture0;

varying vec4 color;
varying vec2 texCoord;

void main()
{
    gl_FragColor = color * texture2D(Texture0, texCoord).a * Parameters[0];
}
