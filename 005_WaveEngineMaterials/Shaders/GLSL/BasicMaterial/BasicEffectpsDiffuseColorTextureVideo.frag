#extension GL_OES_EGL_image_external : require
precision mediump float;

uniform samplerExternalOES Texture0;
uniform vec4 Parameters[5];
#define Alpha Parameters[1].w
#define DiffuseColor Parameters[2].xyz

varying vec2 vTexCoord;

void main()
{
    gl_FragColor = texture2D(Texture0, vTexCoord) * vec4(DiffuseColor, Alpha);
}
